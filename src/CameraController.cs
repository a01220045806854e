/*
 * Moves and aims the camera in LateUpdate, after objects have moved in Update. While
 * SceneManager's status is Rolling, the camera slides from its starting title position to
 * basePosition. While following, it keeps a Z gap from the target, matches its height and looks at
 * it; once the status is Action or Result, its up vector also turns with the device.
 * BodyController turns following on and off and resets the camera's transform for replay.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
    //============================================
    //define
    //--------------------------------------------
    private const float minDistanceZ = 3.0f;
    /// <summary>
    /// With zero, any height difference is closed at once, so a following camera stays level with
    /// the target.
    /// </summary>
    private const float minDistanceY = 0.0f;
    private const float easingTime = 0.2f;

    //tetsubou
    private const float tetsubouDistanceZ = 20.0f;

    //============================================
    //public
    //--------------------------------------------
    public Transform target;
    public Vector3 basePosition;
    /// <summary>
    /// Seconds the Rolling slide takes.
    /// </summary>
    public float titleEasingTime;


    //============================================
    //protected
    //--------------------------------------------
    //transform
    private Vector3 titlePosition;

    //others
    SceneManager sceneManager;

    //default
    Quaternion defaultRotation;
    /// <summary>
    /// basePosition and the rotation at Start; ResetTransform returns the camera to these.
    /// </summary>
    Vector3 defaultPosition;

    //Follow flag
    bool isFollow = false;
    bool isSwitchScene = false;

    //animation
    Vector3 targetStartPosition = Vector3.zero;
    /// <summary>
    /// Target position at Start and device rotation at StartFollow. The position seeds the look-at
    /// easing, and the rotation is the base the up vector turns from.
    /// </summary>
    Quaternion targetStartRotation = Quaternion.identity;
    float startTime = 0.0f;

    //title easing
    float rollingStartTime = 0.0f;

    /// <summary>
    /// Status from the last LateUpdate, used to find the frame on which the status changes from
    /// Title to Rolling.
    /// </summary>
    SceneManager.Status preStatus;

    //============================================
    //protected
    //--------------------------------------------
    //Start
    void Start(){
        GameObject camera = GameObject.Find("Main Camera");
        sceneManager = camera.GetComponent<SceneManager>();

        titlePosition = transform.position;
        targetStartPosition = target.position;

        defaultPosition = basePosition;
        defaultRotation = transform.rotation;

        SensorHelper.ActivateRotation();
    }

    //Update
    void Update(){
    }

    //LateUpdate
    void LateUpdate() {
        SceneManager.Status status = sceneManager.status;

        if (!target){
            return;
        }

        //update
        if(status == SceneManager.Status.Rolling){
            // Timing starts on the first Rolling frame after Title. Vector3.Slerp clamps t at 1,
            // so the camera rests at basePosition once titleEasingTime has passed.
            if (preStatus == SceneManager.Status.Title){
                rollingStartTime = Time.time;
            }
            transform.position = Vector3.Slerp(titlePosition, defaultPosition, (Time.time - rollingStartTime)/titleEasingTime);
        }

        if(isFollow ){
            //分離視点
            float gotoZoffset = Mathf.Abs(transform.position.z - target.position.z);
            // Pushes the camera toward -Z until the gap is minDistanceZ: with the camera at z -1
            // and the target at 0, the gap is 1, so z moves by -2 to -3.
            if(gotoZoffset < minDistanceZ){
                Vector3 temp = transform.position;
                temp.z += gotoZoffset - minDistanceZ;
                transform.position = temp;
            }

            float gotoYoffset = Mathf.Abs(transform.position.y - target.position.y);
            if(gotoYoffset > minDistanceY){
                if(transform.position.y < target.position.y){
                    Vector3 temp = transform.position;
                    temp.y += gotoYoffset;
                    transform.position = temp;
                }else{
                    Vector3 temp = transform.position;
                    temp.y -= gotoYoffset;
                    transform.position = temp;
                }
            }

            Vector3 up = Vector3.up;
            if (status == SceneManager.Status.Action || status == SceneManager.Status.Result){
                // The device's rotation since StartFollow turns the up vector, so the view rolls
                // as the device turns.
                Quaternion offsetRotation = Quaternion.Inverse(targetStartRotation) * InputRotation();
                up = offsetRotation * Vector3.up;
                up.Normalize();
            }

            float time = Time.time;
            // For 0.2 s after StartFollow, the look point slides from targetStartPosition to the
            // target.
            if(time - startTime < easingTime){
                Vector3 temp = Vector3.Slerp(targetStartPosition, target.position, (time - startTime)/easingTime);
                transform.LookAt(temp, up);
            }else{
                transform.LookAt(target, up);
            }
        }

        preStatus = status;
    }

    Quaternion InputRotation() {
        return SensorHelper.rotation;
    }

    //============================================
    //public
    //--------------------------------------------
    public void StartFollow(){
        if (target){
            isFollow = true;

            startTime = Time.time;
            targetStartRotation = InputRotation();
        }
    }

    public void StopFollow(){
        isFollow = false;
    }

    public bool IsFollow(){
        return isFollow;
    }

    public void ResetTransform(){
        transform.position = defaultPosition;
        transform.rotation = defaultRotation;
    }

    public void ResetRotation(){
        transform.rotation = defaultRotation;
    }
}
