/*
 * Turns the object through a sequence of orientations for checking them on screen. In each
 * actionList entry, z and y are 1-based indexes into ResultManager.diceStateList that pick the
 * forward and up directions. Update slerps between consecutive entries over timerMax seconds.
 * OnGUI offers text fields and an UPDATE button that rebuild the list. Only the leading run of
 * entries with both numbers positive is used.
 */
using UnityEngine;

public class CreateAction : MonoBehaviour {
    //============================================
    //public
    //--------------------------------------------
    public Font bitmapFont;

    /// <summary>
    /// Seconds per transition; it can also be changed through the text field.
    /// </summary>
    public float timerMax = 0.2f;

    /// <summary>
    /// Eight slots; the x component is never read.
    /// </summary>
    public Vector3[] actionList = new Vector3[]{
        new Vector3(0,0,0),
        new Vector3(0,0,0),
        new Vector3(0,0,0),
        new Vector3(0,0,0),
        new Vector3(0,0,0),
        new Vector3(0,0,0),
        new Vector3(0,0,0),
        new Vector3(0,0,0),
    };

    //============================================
    //protected
    //--------------------------------------------
    //text
    private GUIStyle textStyleWhite;

    private float timer = 0.0f;
    private int actionCounter = 0;
    /// <summary>
    /// Number of leading valid entries; actionCounter runs from 0 to actionCount - 2.
    /// </summary>
    private int actionCount = 0;

    private string[] actionListStrY = new string[]{string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,string.Empty};
    private string[] actionListStrZ = new string[]{string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,string.Empty};

    private string timerMaxStr = string.Empty;

    private Quaternion rotation = Quaternion.identity;

    //Start
    void Start () {
        //text
        textStyleWhite = new GUIStyle();
        textStyleWhite.font = bitmapFont;
        textStyleWhite.normal.textColor = Color.white;

        timerMaxStr = timerMax.ToString();

        // Stops at the first entry whose y or z is not positive, so any later entries are ignored.
        foreach (Vector3 vec in actionList){
            if (vec.y > 0 && vec.z > 0 ){
                actionListStrY[actionCount] = ((int)vec.y).ToString();
                actionListStrZ[actionCount] = ((int)vec.z).ToString();
                actionCount++;
            }else{
                break;
            }
        }
    }

    //Update
    void Update () {
        // Fewer than two valid entries leave nothing to turn between.
        if (actionCount < 2){
            return;
        }

        //回転
        int beforeFrontY = (int)actionList[actionCounter].y - 1;
        int beforeFrontZ = (int)actionList[actionCounter].z - 1;
        int afterFrontY = (int)actionList[actionCounter + 1].y - 1;
        int afterFrontZ = (int)actionList[actionCounter + 1].z - 1;

        Quaternion beforeRotation = Quaternion.LookRotation(ResultManager.diceStateList[beforeFrontZ],ResultManager.diceStateList[beforeFrontY]);
        Quaternion afterRotation = Quaternion.LookRotation(ResultManager.diceStateList[afterFrontZ],ResultManager.diceStateList[afterFrontY]);

        transform.rotation = Quaternion.Slerp(beforeRotation, afterRotation, timer/timerMax);

        timer += Time.deltaTime;
        if (timer > timerMax){
            timer = 0.0f;
            // With 3 entries the counter goes 0, 1, 0, giving the turns 0 to 1, then 1 to 2, then
            // starting again from 0.
            actionCounter = (actionCounter + 1) % (actionCount - 1);
        }
    }

    //OnGUI
    void OnGUI() {
        // The label reads current->next/count, for example 0->1/3.
        GUI.Box(new Rect(20,20,100,100), actionCounter.ToString() + "->" + (actionCounter + 1).ToString() + "/" +actionCount.ToString(), textStyleWhite);
        timerMaxStr = GUI.TextField(new Rect(320,20,80,40), timerMaxStr, 25);
        for(int i = 0; i < 8 ; i++){
            actionListStrY[i] = GUI.TextField(new Rect(10,50 + i * 80,80,40), actionListStrY[i], 25);
            actionListStrZ[i] = GUI.TextField(new Rect(130,50 + i * 80,80,40), actionListStrZ[i], 25);
        }

        int width = Screen.width;
        int height = Screen.height;
        if (GUI.Button(new Rect(width/2,height - 100,200,100), "UPDATE", textStyleWhite)){
            ActionUpdate();
        }
    }

    //============================================
    //private
    //--------------------------------------------
    private void ActionUpdate(){
        actionCount = 0;
        actionCounter = 0;
        timer = 0.0f;

        float time = 0;
        // timerMax changes only when the text parses; otherwise the old value stays.
        if (float.TryParse(timerMaxStr, out time)) {
            timerMax = time;
        }

        for(int i = 0; i < 8 ; i++){
            int y = 0;
            int z = 0;
            // Rows are copied into actionList until one fails to parse or has a number that is not
            // positive. Slots after that keep their old values but fall outside actionCount.
            if (int.TryParse(actionListStrY[i], out y) && int.TryParse(actionListStrZ[i], out z)) {
                if (y > 0 && z > 0){
                    actionList[actionCount].y = y;
                    actionList[actionCount].z = z;

                    actionCount++;
                }else{
                    break;
                }
            }else{
                break;
            }
        }
    }
}
