/*
 * Plays the game scene with taps, tilts and waits and checks what follows: the camera's aim, the
 * landing result and its score lines, the saved high score, replay and retry, the shadow and the
 * upload log. The constructor stores a hi_score of 5 before it builds the scene, so each score is
 * judged against 5, and a new high score has to reach PlayerPrefs.txt. The cube starts with its
 * centre 0.6 below the bar at (0, 2, 0), and the replay and retry checks expect that distance
 * again.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class GameTests : SceneTest {
    readonly Transform camera;
    readonly Transform cube;
    readonly SceneManager sceneManager;
    readonly BodyController bodyController;

    public GameTests() {
        PlayerPrefs.SetInt("hi_score", 5);
        Scenes.Build("game");
        camera = GameObject.Find("Main Camera").transform;
        cube = GameObject.Find("Cube").transform;
        sceneManager = camera.GetComponent<SceneManager>();
        bodyController = cube.GetComponent<BodyController>();
    }

    /// <summary>Taps Start and Release, and tilts the phone once the Cube is let go.</summary>
    void Release(string tilt) {
        Run("tap 320 600", "wait 1", "tap 320 680");
        // Frames are played until the AudioSource logs the cube playing its flyClip placeholder,
        // which marks the moment it is let go.
        FramesUntil(() => log.ToString().Contains("Cube plays flyClip"));
        Run(tilt, "wait 0.3");
    }

    /// <summary>
    /// This is the distance from the bar at (0, 2, 0); a cube hanging from the bar stays 0.6 from
    /// it.
    /// </summary>
    static float DistanceToBar(Vector3 position) {
        Vector3 arm = position - new Vector3(0, 2, 0);
        return MathF.Sqrt(Vector3.Dot(arm, arm));
    }

    void Land() {
        FramesUntil(() => sceneManager.status == SceneManager.Status.Result);
    }

    [Fact]
    public void HalfTurnTiltLandsOnItsFeet() {
        Release("tilt 180 0 0");
        Assert.Equal(cube.position.y, camera.position.y, 3);
        Vector3 toCube = cube.position - camera.position;
        toCube.Normalize();
        // A dot product above 0.999 means the camera points at the cube to within about 2.6
        // degrees (acos 0.999).
        Assert.True(Vector3.Dot(camera.rotation * new Vector3(0, 0, 1), toCube) > 0.999f);

        Land();
        Assert.True(bodyController.Result());
        Assert.True(ResultManager.score > 5);
        Assert.Contains($"Label (219, 252, 270, 80) ART:{ResultManager.score}", Engine.Drawn);
        // TEC is 0 here, so ALL shows the same value as ART.
        Assert.Contains("Label (219, 304, 270, 80) TEC:0", Engine.Drawn);
        Assert.Contains($"Label (219, 358, 270, 80) ALL:{ResultManager.score}", Engine.Drawn);
        Assert.Contains($"hi_score\t{ResultManager.score}", File.ReadAllText("PlayerPrefs.txt"));
    }

    [Fact]
    public void NoTiltLandsOnItsBack() {
        Release("tilt 0 0 0");
        Land();
        Assert.False(bodyController.Result());
        Assert.Contains("Label (176, 463, 298, 39) textureFailed", Engine.Drawn);
        Assert.True(ResultManager.score > 5);
        // The score beats 5, but a failed landing leaves the stored high score unchanged.
        Assert.Equal(5, ResultManager.hiScore);

        // Passing the bar's band again after landing lets nothing go a second time.
        log.GetStringBuilder().Clear();
        cube.position = new Vector3(0, 1.8f, -0.5f);
        Engine.Frame();
        Assert.DoesNotContain("plays flyClip", log.ToString());
    }

    [Fact]
    public void ReplayLoopsTheRecordedFramesAndRetrySwingsAgain() {
        Release("tilt 0 0 0");
        Land();
        Vector3 landed = cube.position;
        // The number of recorded frames sets the length of the replay loop checked below.
        int frames = ResultManager.frameScoreList.Count;
        Run("tap 320 625");
        Engine.Frame();
        Assert.Equal(SceneManager.Status.Replay, sceneManager.status);
        Assert.True(cube.GetComponent<Rigidbody>().isKinematic);
        Assert.Contains(Engine.Drawn, line => line.Contains("ART:"));
        Assert.Contains(Engine.Drawn, line => line.Contains("ALL:"));
        Vector3 first = cube.position;
        Assert.Equal(0.6f, DistanceToBar(first), 3);
        // The tap's frame already showed the first recorded frame, so frames − 1 more frames reach
        // the last one, the landing spot, and one frame after that wraps back to the first.
        for (int frame = 1; frame < frames; frame++) {
            Engine.Frame();
        }
        Assert.Equal(landed, cube.position);
        Engine.Frame();
        Assert.Equal(first, cube.position);

        // The retry tap puts the cube back on its hinge, swinging 0.6 from the bar rather than
        // resting at its starting point.
        Run("tap 320 880", "wait 0.1");
        Assert.Equal(SceneManager.Status.Rolling, sceneManager.status);
        Assert.False(cube.GetComponent<Rigidbody>().isKinematic);
        Assert.NotNull(cube.GetComponent<HingeJoint>());
        Assert.NotEqual(new Vector3(0, 1.4f, 0), cube.position);
        Assert.Equal(0.6f, DistanceToBar(cube.position), 3);
    }

    [Fact]
    public void ShadowStaysUnderTheCube() {
        Transform shadow = GameObject.Find("shadow").transform;
        foreach (string wait in new[] { "wait 0.1", "wait 0.2" }) {
            Run(wait);
            // The shadow copies the cube's x and z but stays at its fixed height of 0.01 above the
            // floor.
            Assert.Equal(new Vector3(cube.position.x, 0.01f, cube.position.z), shadow.position);
        }
    }

    [Fact]
    public void UploadReadsTheFramesBackFromTheZip() {
        Run("wait 0.1");
        log.GetStringBuilder().Clear();
        bodyController.Upload();
        // The log lines are the JSON of the frames, its length, a positive size, and the JSON read
        // back, which has to equal the first line.
        string[] lines = log.ToString().Split('\n');
        Assert.StartsWith("[{\"isGyroControll\":false,", lines[0]);
        Assert.Equal(lines[0].Length.ToString(), lines[1]);
        Assert.True(int.Parse(lines[2]) > 0);
        Assert.Equal(lines[0], lines[3]);
    }
}
