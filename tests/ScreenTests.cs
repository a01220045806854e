/*
 * Builds scenes by name, drives them with typed, tapped, tilted and timed commands, and checks
 * what Engine.Drawn and the captured log show. One test follows the cube's turn between attitudes
 * taken from ResultManager.diceStateList. Others check the faces read from the phone's tilt and a
 * button's response to taps.
 */
using UnityEngine;
using Xunit;

public class ScreenTests : SceneTest {
    [Fact]
    public void CreateActionTurnsThroughTheTypedStates() {
        Scenes.Build("createaction");
        Transform cube = GameObject.Find("Cube").transform;
        Run("type 20 60 1", "type 140 60 5", "type 20 140 1", "type 140 140 4", "type 20 220 x", "type 330 30 abc", "tap 400 900");
        Engine.Frame();
        Assert.Contains("Box (20, 20, 100, 100) 0->1/2", Engine.Drawn);
        Assert.Equal(0.2f, cube.GetComponent<CreateAction>().timerMax);

        // Each attitude points forward along a diceStateList entry, with entry 0 as up.
        Quaternion before = Quaternion.LookRotation(ResultManager.diceStateList[4], ResultManager.diceStateList[0]);
        Quaternion after = Quaternion.LookRotation(ResultManager.diceStateList[3], ResultManager.diceStateList[0]);
        Assert.Equal(0, Quaternion.Angle(before, cube.rotation), 1);
        Run("wait 0.1");
        float fromBefore = Quaternion.Angle(before, cube.rotation);
        float toAfter = Quaternion.Angle(cube.rotation, after);
        Assert.True(fromBefore > 1 && toAfter > 1);
        // Partway through, the cube is more than a degree from both ends, and the two angles add
        // up to the whole turn, so it lies on the arc between them.
        Assert.Equal(Quaternion.Angle(before, after), fromBefore + toAfter, 1);

        // The default list, all zero, has nothing to turn between.
        new GameObject("Default").AddComponent<CreateAction>();
        Run("wait 0.1");
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void GyroTestShowsTheFacesOfThePhonesAttitude() {
        Scenes.Build("gyrotest");
        Run("tilt 90 0 0", "wait 0.1");
        Assert.Equal(new[] { "Box (20, 20, 100, 100) Y:3", "Box (20, 40, 100, 100) Z:6" }, Engine.Drawn);
        Run("tilt 45 0 0", "wait 0.1");
        // A 45-degree tilt lies between faces, so both read 0.
        Assert.Equal(new[] { "Box (20, 20, 100, 100) Y:0", "Box (20, 40, 100, 100) Z:0" }, Engine.Drawn);
    }

    [Fact]
    public void GUITestButtonTakesOnlyTapsInside() {
        Scenes.Build("guitest");
        Run("tap 150 150");
        Assert.Contains("aaaaa", log.ToString());
        // Clearing the log keeps the first tap's output out of the next check.
        log.GetStringBuilder().Clear();
        Run("tap 10 10");
        Assert.DoesNotContain("aaaaa", log.ToString());
    }
}
