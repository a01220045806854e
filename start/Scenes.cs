// The scenes, built in code in place of Unity's scene files: each sets the fields that its scene
// would. Textures and clips are blank placeholders named after their fields; fonts are left empty.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes {
    /// <summary>Starts a new scene and returns its objects; null when no scene has that name.</summary>
    public static List<GameObject> Build(string name) {
        // Clearing first drops the objects, coroutines and frame count left by an earlier Build,
        // so a test that builds a scene again starts at time 0; the tilt goes back to level for
        // the same reason.
        Engine.Clear();
        SensorHelper.rotation = Quaternion.identity;
        switch (name) {
        case "game":
            return Game();
        case "createaction":
            var cube = new GameObject("Cube");
            // The states of TOROKA.
            cube.AddComponent<CreateAction>().actionList = new Vector3[] {
                new Vector3(0, 1, 3), new Vector3(0, 3, 6), new Vector3(0, 6, 4), new Vector3(0, 4, 1),
                new Vector3(0, 1, 3), new Vector3(0, 0, 0), new Vector3(0, 0, 0), new Vector3(0, 0, 0),
            };
            return new List<GameObject> { cube };
        case "gyrotest":
            var gyro = new GameObject("Cube");
            gyro.AddComponent<GyroTest>();
            return new List<GameObject> { gyro };
        case "guitest":
            var gui = new GameObject("GUI");
            Placeholders(gui.AddComponent<GUITest>());
            return new List<GameObject> { gui };
        }
        // Program turns this null into its unknown-scene message and exit code 2.
        return null;
    }

    static List<GameObject> Game() {
        var camera = new GameObject("Main Camera");
        camera.transform.position = new Vector3(0, 4, -10);
        var cube = new GameObject("Cube");
        // The cube's centre sits 0.6 below the tetsubou at y = 2 (2 − 1.4), the distance from the
        // bar that the tests check.
        cube.transform.position = new Vector3(0, 1.4f, 0);

        // Awake and Start reach these scripts on the first frame, in the order they are added
        // here.
        camera.AddComponent<SceneManager>();
        CameraController cameraController = camera.AddComponent<CameraController>();
        cameraController.target = cube.transform;
        cameraController.basePosition = new Vector3(0, 2, -5);
        cameraController.titleEasingTime = 1;
        MenuGUI menu = camera.AddComponent<MenuGUI>();
        // Placeholders has to run before titleClip is read two lines down, or the camera's
        // AudioSource would get a null clip.
        Placeholders(menu);
        menu.scorePitch = 0.05f;
        camera.AddComponent<AudioSource>().clip = menu.titleClip;

        cube.AddComponent<Rigidbody>();
        cube.AddComponent<AudioSource>();
        Placeholders(cube.AddComponent<BodyController>());

        var shadowDummy = new GameObject("shadow_dummy");
        // It is placed at the cube before it is parented, so its local offset is zero and it
        // follows the cube's centre as the cube moves and turns.
        shadowDummy.transform.position = cube.transform.position;
        shadowDummy.transform.parent = cube.transform;
        var shadow = new GameObject("shadow");
        shadow.transform.position = new Vector3(0, 0.01f, 0);
        shadow.AddComponent<ShadowController>();
        var tetsubou = new GameObject("tetsubou");
        tetsubou.transform.position = new Vector3(0, 2, 0);
        // Program prints the objects' positions and rotations in this order.
        return new List<GameObject> { camera, cube, shadowDummy, shadow, tetsubou };
    }

    /// <summary>
    /// Each public field whose type is exactly Texture2D or AudioClip gets a blank asset named
    /// after the field, so a clip in a field called flyClip is logged by that name when played,
    /// which the tests look for.
    /// </summary>
    static void Placeholders(MonoBehaviour script) {
        foreach (var field in script.GetType().GetFields()) {
            if (field.FieldType == typeof(Texture2D)) {
                field.SetValue(script, new Texture2D(1, 1) { name = field.Name });
            } else if (field.FieldType == typeof(AudioClip)) {
                field.SetValue(script, new AudioClip { name = field.Name });
            }
        }
    }
}
