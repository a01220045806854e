using UnityEngine;

/// <summary>
/// Holds a frame type made of Unity vector types. Start and Update do nothing.
/// </summary>
public class JsonTest : MonoBehaviour {
    private struct ReplayData{
        public Vector3 position;
        public Quaternion rotation;
    }

	// Use this for initialization
	void Start () {
	}

    // Update is called once per frame
    void Update () {
	}
}
