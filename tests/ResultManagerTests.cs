/*
 * Checks ResultManager's static scoring, action matching, dice-face detection and high-score
 * storage. Frame turns an angle or a quaternion into gyro replay data, and State builds dice
 * states by hand, so each test feeds CalcScore, CheckActionFrame or CalcDiceState directly.
 * ResultManager keeps its results in static fields, so a test resets what it reads, through
 * Initialize, CreateActionList or ClearHiScore, before it asserts.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ResultManagerTests : SceneTest {
    static BodyController.ReplayData Frame(float degreesAboutX, bool isGyroControll) {
        return Frame(Quaternion.AngleAxis(degreesAboutX, new Vector3(1, 0, 0)), isGyroControll);
    }

    /// <summary>
    /// Rotation is stored in x, y, z, w order, and position is three zeros.
    /// </summary>
    static BodyController.ReplayData Frame(Quaternion rotation, bool isGyroControll) {
        return new BodyController.ReplayData {
            isGyroControll = isGyroControll,
            position = new float[3],
            rotation = new[] { rotation.x, rotation.y, rotation.z, rotation.w },
        };
    }

    static ResultManager.DiceState State(int frame, int y_side, int z_side) {
        return new ResultManager.DiceState { frame = frame, y_side = y_side, z_side = z_side };
    }

    [Fact]
    public void CalcScoreCountsGyroFramesDegreesAndActions() {
        ResultManager.Initialize();
        // Each turn scores its whole degrees: 90, 89, 90 and 89.
        float[] quarterTurns = { 0, 90.5f, 180, 270.5f, 360 };

        // Adjacent frames differ by 90.5 and then 89.5 degrees, and only the whole part of each
        // turn counts; the remaining 500 comes from the same call that records TOROKA at frame 4.
        ResultManager.CalcScore(quarterTurns.Select(degrees => Frame(degrees, true)).ToList());
        Assert.Equal(90 + 89 + 90 + 89 + 500, ResultManager.score);
        Assert.Equal("TOROKA", ResultManager.frameScoreList[4].actionList.Single().name);

        // Face 4 up and face 1 forward, turned about z through faces 5, 3 and 2: MIZUHA, once.
        Quaternion faceFourUp = Quaternion.AngleAxis(-90, new Vector3(1, 0, 0));
        ResultManager.CalcScore(quarterTurns.Select(degrees => Frame(Quaternion.AngleAxis(degrees, new Vector3(0, 0, 1)) * faceFourUp, true)).ToList());
        Assert.Equal("MIZUHA", ResultManager.frameScoreList[4].actionList.Single().name);

        // The same turns with isGyroControll false score nothing.
        ResultManager.CalcScore(quarterTurns.Select(degrees => Frame(degrees, false)).ToList());
        Assert.Equal(0, ResultManager.score);
    }

    [Fact]
    public void CheckActionFrameStartsOverOnABreakAndAfterAMatch() {
        ResultManager.CreateActionList();
        ResultManager.Action toroka = ResultManager.actionList.First(action => action.name == "TOROKA");
        var states = new List<ResultManager.DiceState> {
            State(0, 1, 3), State(1, 3, 6), State(2, 2, 2),
            State(3, 1, 3), State(4, 3, 6), State(5, 6, 4), State(6, 4, 1), State(7, 1, 3),
            State(8, 3, 6), State(9, 6, 4), State(10, 4, 1), State(11, 1, 3),
        };

        // The run begun at frame 0 breaks at frame 2, and frames 3 to 7 match, giving 7. Frame 7
        // is used up by that match, so frames 8 to 11 have no leading 1-3 and no second match
        // follows.
        Assert.Equal(new[] { 7 }, toroka.CheckActionFrame(states));

        // The state that breaks a match can begin the next one.
        states = new List<ResultManager.DiceState> {
            State(0, 1, 3), State(1, 3, 6), State(2, 1, 3), State(3, 3, 6), State(4, 6, 4), State(5, 4, 1), State(6, 1, 3),
        };
        // Frame 2 breaks the run begun at 0, because 3-6 must be followed by 6-4, and it starts
        // the run that ends at 6.
        Assert.Equal(new[] { 6 }, toroka.CheckActionFrame(states));
    }

    [Fact]
    public void CalcDiceStateFindsFacesAndSkipsAttitudesNearNone() {
        ResultManager.DiceState upright = ResultManager.CalcDiceStateCore(Quaternion.identity);
        Assert.Equal((1, 3), (upright.y_side, upright.z_side));
        ResultManager.DiceState tilted = ResultManager.CalcDiceStateCore(Quaternion.AngleAxis(45, new Vector3(1, 0, 0)));
        // A 45-degree tilt faces no side squarely, so both sides read 0.
        Assert.Equal((0, 0), (tilted.y_side, tilted.z_side));

        List<ResultManager.DiceState> states = ResultManager.CalcDiceState(new List<BodyController.ReplayData> { Frame(45, true), Frame(0, true) });
        // The tilted frame 0 is dropped, and the state that is kept has its original frame index,
        // 1.
        Assert.Equal((1, 1, 3), (states.Single().frame, states.Single().y_side, states.Single().z_side));
    }

    [Fact]
    public void CheckHiScoreKeepsOnlyAStrictlyHigherScore() {
        ResultManager.ClearHiScore();
        ResultManager.score = 120;
        ResultManager.CheckHiScore();
        Assert.True(ResultManager.isHiScore);
        // The score is written to PlayerPrefs.txt as the key, a tab, then the value.
        Assert.Contains("hi_score\t120", File.ReadAllText("PlayerPrefs.txt"));

        ResultManager.hiScore = 0;
        ResultManager.LoadHiScore();
        Assert.Equal(120, ResultManager.hiScore);
        ResultManager.CheckHiScore();
        // An equal score does not count as a new high score.
        Assert.False(ResultManager.isHiScore);

        ResultManager.ClearHiScore();
        Assert.Equal(0, ResultManager.hiScore);
        Assert.False(PlayerPrefs.HasKey("hi_score"));
    }
}
