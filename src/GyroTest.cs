/*
 * Sets the object's rotation from the device sensor each frame, asks ResultManager which dice
 * sides that rotation gives, and shows the y and z sides as text on screen.
 */
using UnityEngine;

public class GyroTest : MonoBehaviour {

    public Font bitmapFont;

    private int y_side;
    private int z_side;

    //text
    private GUIStyle textStyleWhite;

	// Use this for initialization
	void Start () {
        //text
        textStyleWhite = new GUIStyle();
        textStyleWhite.font = bitmapFont;
        textStyleWhite.normal.textColor = Color.white;
        SensorHelper.ActivateRotation();
	}
	
	// Update is called once per frame
	void Update () {
        //ジャイロ
        transform.rotation = SensorHelper.rotation;
        // Uses the rotation just set, so the sides shown match the device's current pose.
        ResultManager.DiceState diceState = ResultManager.CalcDiceStateCore(transform.rotation);
        y_side = diceState.y_side;
        z_side = diceState.z_side;
	}

    //OnGUI
    void OnGUI() {
        GUI.Box(new Rect(20,20,100,100), "Y:" + y_side.ToString(), textStyleWhite);
        GUI.Box(new Rect(20,40,100,100), "Z:" + z_side.ToString(), textStyleWhite);
    }
}
