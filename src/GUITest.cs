/*
 * Draws one button labelled "A" in a centred white bitmap-font style, using one assigned texture
 * as its normal background and another while pressed, and prints a line each time it is clicked.
 */
using UnityEngine;

public class GUITest : MonoBehaviour {
    public Font bitmapFont;
    public Texture2D aTexture1;
    public Texture2D aTexture2;
	GUIStyle textStyleWhite;

	void Awake(){
        textStyleWhite = new GUIStyle();
        textStyleWhite.font = bitmapFont;
		textStyleWhite.alignment = TextAnchor.MiddleCenter;
        textStyleWhite.normal.background = aTexture1;
		textStyleWhite.normal.textColor = Color.white;
		textStyleWhite.active.background = aTexture2;
		textStyleWhite.active.textColor = Color.white;
	}

	void OnGUI(){
		if (GUI.Button (new Rect (100, 100, 200, 200), "A", textStyleWhite)) {
			print("aaaaa");
		}
	}
}
