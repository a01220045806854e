using UnityEngine;

public class ShadowController : MonoBehaviour {

	const float offset_y = 0.01f;
	GameObject body;
	// Use this for initialization
	void Start () {
		body = GameObject.Find("shadow_dummy");
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 temp = body.transform.position;

		// Keeps the shadow just above y = 0, following the x and z of shadow_dummy. This avoids
		// z-fighting with the floor.
		temp.y = offset_y;

		transform.position = temp;
	}
}
