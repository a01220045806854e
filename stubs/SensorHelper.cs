// Stand-in for the phone's rotation sensor plugin: rotation is the phone's attitude, which the
// start's tilt command sets; it is identity until then.
using UnityEngine;

public static class SensorHelper {
    public static Quaternion rotation { get; set; } = Quaternion.identity;

    public static void ActivateRotation() {
    }
}
