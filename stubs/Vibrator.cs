// Stand-in for the phone's vibration motor: it logs each vibration instead.
using UnityEngine;

public class Vibrator {
    public void Init() {
    }

    public void Vibrate(long milliseconds) {
        Debug.Log("Vibrate " + milliseconds + " ms");
    }
}
