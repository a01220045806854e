/*
 * Drives the player's body through a swing, a release and a flight steered by the device's tilt,
 * records its pose every frame and can play that recording back. StartSwing hangs the body on a
 * hinge that a constant force keeps pushing. ReleaseHand only sets a request, which Update carries
 * out once the body is in the band below tetsubou, handing the rotation to the device sensor and
 * starting the camera follow. A collision during flight ends that control, tries to hook the feet
 * with a spring joint, and after a delay scores the recording through ResultManager and sets the
 * scene status to Result. Recording, scoring, replay and Upload all share replayDataList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using JsonFx.Json;
using Ionic.Zip;
using System.IO;

public class BodyController : MonoBehaviour {
    //============================================
    //typedef
    //--------------------------------------------
    public class ReplayData{
        /// <summary>
        /// One frame's snapshot, kept as plain float arrays (position x,y,z and rotation x,y,z,w)
        /// so JsonFx can write and read it. The flag lets replay turn the camera follow back on at
        /// the frame where flight began.
        /// </summary>
        public bool isGyroControll;
        public float[] position;
        public float[] rotation;
    };

    //============================================
    //define
    //--------------------------------------------
    //animation
    private const float easingTime = 0.5f;

    //replay
    private const int replayDataMax = 3600;
    /// <summary>
    /// Number of swing frames kept at release; older ones are dropped, so the recording holds the
    /// end of the swing plus the whole flight.
    /// </summary>
    private const int replaySwingDataMax = 120;
    /// <summary>
    /// Seconds between the landing collision and scoring. Recording goes on during this wait, and
    /// the foot joint can still break.
    /// </summary>
    private const float resultWaitTime = 2.0f;

    //hand release
    private const float releaseOffsetRangeHigh = 0.0f;
    /// <summary>
    /// Release band relative to tetsubou: y above tetsubou.y - 0.3 and below tetsubou.y. With tetsubou
    /// at y=2, release happens for 1.7 &lt; y &lt; 2.
    /// </summary>
    private const float releaseOffsetRangeLow = -0.3f;

    //footJoint
    private const int footJointSpring = 20;
    /// <summary>
    /// Settings for the spring joint CastFootRay adds on landing. A near-zero rest distance holds
    /// the feet in place, and the low break force lets a small pull tear the joint off, which
    /// WaitAndGoToResult then counts as a failure.
    /// </summary>
    private const float footJointDamper = 0.3f;
    private const float footJointDistance = 0.001f;
    private const float footJointBreakForce = 0.5f;
    /// <summary>
    /// Length of the downward ray from the body's centre; it must hit something for the feet to
    /// count as caught.
    /// </summary>
    private const float footJointRayLength = 1.0f;

    //============================================
    //protected
    //--------------------------------------------
    public int replayCounter = 0;

    //flag
    bool isGyroControll = false;
    bool isRecording = false;
    bool isReplay = false;
    /// <summary>
    /// Set by ReleaseHand and cleared once the release happens or a new swing starts. Update checks
    /// the release band only while it is set.
    /// </summary>
    bool isReleaseHand = false;

    //animation
    float startTime = 0.0f;

    //pitch change
    float preHeight = 0.0f;

    //SE
    public AudioClip kaitenClip;
    public AudioClip flyClip;
    public AudioClip seikouClip;
    public AudioClip sippaiClip;

    //others
    SceneManager sceneManager;
    CameraController cameraController;
    List<ReplayData> replayDataList;
    private GameObject tetsubou;
    private Vibrator vibrator;

    //============================================
    //public
    //--------------------------------------------
    //const
    public float swingForce = 100;

    //transform
    Vector3 defaultPosition = Vector3.zero;
    /// <summary>
    /// Device rotation taken at release. Flight rotation is computed relative to it, so only the
    /// device's turning since release moves the body.
    /// </summary>
    Quaternion defaultRotation = Quaternion.identity;
    /// <summary>
    /// Rotation the easing in Update starts from. Each eased result overwrites it, so every frame
    /// eases onward from the one before.
    /// </summary>
    Quaternion startRotation = Quaternion.identity;

    //others
    bool isSuccess = true;
    /// <summary>
    /// Amount the audio pitch moves per frame while the body rises or falls in flight.
    /// </summary>
    public float pitchValue = 0.08f;

    //============================================
    //protected
    //--------------------------------------------
    //Start
    void Start() {
        // Created before StartSwing below, which clears it through StartRecording.
        replayDataList = new List<ReplayData>();

        GameObject mainCamera = GameObject.Find("Main Camera");
        sceneManager = mainCamera.GetComponent<SceneManager>();
        cameraController = mainCamera.GetComponent<CameraController>();

        tetsubou = GameObject.Find("tetsubou");

        // Captured before StartSwing so ResetPosition has a position to return to, both on this
        // swing and on every later one.
        defaultPosition = transform.position;

        StartSwing();

        SensorHelper.ActivateRotation();
        vibrator = new Vibrator();
        vibrator.Init();
    }

    //Update
    void Update() {
        //replay
        if (isReplay){
            // Plays one recorded frame per Update, the same rate at which frames were recorded.
            ReplayData replayData = replayDataList[replayCounter];

            transform.rotation = new Quaternion(replayData.rotation[0],replayData.rotation[1],replayData.rotation[2],replayData.rotation[3]);
            transform.position = new Vector3(replayData.position[0],replayData.position[1],replayData.position[2]);

            // At the start of each loop the camera goes back to its base transform and stops
            // following, matching the swing phase.
            if (replayCounter == 0){
                cameraController.ResetTransform();
                cameraController.StopFollow();
            }

            // The first flight frame turns following back on, as the release did when the frame
            // was recorded.
            if (replayData.isGyroControll == true && cameraController.IsFollow() == false){
                cameraController.StartFollow();
            }

            // Wraps to 0 after the last frame, so replay loops; with 150 frames the counter goes
            // 148, 149, 0.
            replayCounter = (replayCounter + 1) % replayDataList.Count;
        }else{
            //mobile
            if (isGyroControll){
                float time = Time.time;
                // Sensor rotation is turned 180 degrees about the X axis before it is made
                // relative to defaultRotation.
                Quaternion rotation = InputRotation() * Quaternion.AngleAxis(180.0f, new Vector3(1,0,0));

                // For 0.5 s after release the body eases toward the sensor pose. At 0.25 s, t is
                // 0.5, measured from the last eased rotation, so the remaining gap closes quickly.
                if(time - startTime < easingTime){
                    Quaternion target = Quaternion.Inverse(defaultRotation) * rotation;
                    transform.rotation = Quaternion.Slerp(startRotation, target, (time - startTime)/easingTime);
                    startRotation = transform.rotation;
                }else{
                    transform.rotation = Quaternion.Inverse(defaultRotation) * rotation;
                }

                //pitch change
                float height = transform.position.y;
                // Pitch moves by pitchValue on every frame the height changes; three falling
                // frames lower it by 0.24.
                if (preHeight > height){
                    audio.pitch -= pitchValue;
                }else if (preHeight < height){
                    audio.pitch += pitchValue;
                }else{}
                preHeight = height;
            }else{
                // Release waits for both a ReleaseHand() request and the band check. The body must
                // also be at z less than tetsubou's z.
                if (isReleaseHand){
                    Vector3 offset = tetsubou.transform.position;
                    if (transform.position.y > releaseOffsetRangeLow + offset.y && transform.position.y < releaseOffsetRangeHigh + offset.y){
                        if (transform.position.z < offset.z){
                            ReleaseHandCore();
                        }
                    }
                }
            }

            //record
            if (isRecording){
                // Taken after this frame's movement, during the swing and the flight alike.
                ReplayData replayData = new ReplayData();
                replayData.isGyroControll = isGyroControll;
                replayData.position = new float[3];
                replayData.rotation = new float[4];

                replayData.position[0] = transform.position.x;
                replayData.position[1] = transform.position.y;
                replayData.position[2] = transform.position.z;

                replayData.rotation[0] = transform.rotation.x;
                replayData.rotation[1] = transform.rotation.y;
                replayData.rotation[2] = transform.rotation.z;
                replayData.rotation[3] = transform.rotation.w;

                replayDataList.Add(replayData);
                // Caps the recording at 3600 frames by dropping the oldest one.
                if (replayDataList.Count > replayDataMax){
                    replayDataList.RemoveAt(0);
                }
            }
        }
    }

    //Collision
    void OnCollisionEnter(Collision collision) {
        // Only contact during flight counts. Clearing isGyroControll makes any later collision do
        // nothing.
        if (isGyroControll){
            StopGyroControll();
            // Adds the foot spring joint only if there is ground within the ray length below the
            // body.
            CastFootRay();

            vibrator.Vibrate(500);

            // Stops the flight sound and returns the pitch to 1 after the per-frame pitch changes.
            audio.Stop();
            audio.pitch = 1;

            StartCoroutine(WaitAndGoToResult(resultWaitTime));
        }
    }

    IEnumerator WaitAndGoToResult(float waitTime){
        yield return new WaitForSeconds(waitTime);
        //result
        ResultManager.CalcScore(replayDataList);
        // The foot joint exists only if CastFootRay hit and the joint has not broken during the
        // wait.
        if (gameObject.GetComponent<SpringJoint>()){
            // The high score is checked only for a successful landing.
            ResultManager.CheckHiScore();
            isSuccess = true;
            if (seikouClip){
                audio.clip = seikouClip;
                audio.loop = false;
                audio.Play();
            }
        }else{
            isSuccess = false;
            if (sippaiClip){
                audio.clip = sippaiClip;
                audio.loop = false;
                audio.Play();
            }
        }

        //next scene
        sceneManager.status = SceneManager.Status.Result;

        //recording
        StopRecording();
    }

    //SpringJoint切断時の処理
    void OnJointBreak(float breakForce) {
       // Unity removes the joint after this callback, so WaitAndGoToResult then finds no
       // SpringJoint and reports a failure.
       Debug.Log("A joint has just been broken!, force: " + breakForce);
    }

    Quaternion InputRotation() {
        return SensorHelper.rotation;
    }

    //ゴキさんの足が引っかかっているかをチェック
    bool CastFootRay(){
        RaycastHit hit= new RaycastHit();
        // Points down along the body's own local axis, not world down.
        Vector3 direction = transform.TransformDirection(-Vector3.up);
        if (Physics.Raycast(transform.position, direction,out hit, footJointRayLength)){
            var joint = gameObject.AddComponent<SpringJoint>();
            joint.transform.position = transform.position;
            // The anchor sits 1.5 units below the body's centre, in local space.
            joint.anchor = new Vector3(0.0f, -1.5f, 0.0f);

            joint.spring = footJointSpring;
            joint.damper = footJointDamper;
            joint.maxDistance = footJointDistance;
            joint.breakForce = footJointBreakForce;

            return true;
        }else{
            return false;
        }
    }

    //モバイルコントロールスタート
    void StartGyroControll(){
        isGyroControll = true;

        // Starting pose and time for the 0.5 s easing in Update.
        startRotation = transform.rotation;
        startTime = Time.time;
    }

    //モバイルコントロールストップ
    void StopGyroControll(){
        isGyroControll = false;
    }

    //記録開始
    void StartRecording(){
        // Each swing starts a fresh recording.
        replayDataList.Clear();

        isRecording = true;

    }

    //記録終了
    void StopRecording(){
        isRecording = false;
    }

    //位置初期化
    void ResetPosition(){
        rigidbody.transform.position = defaultPosition;
        rigidbody.transform.rotation = Quaternion.identity;

        // Removes the spring joint, hinge and force left from the last attempt so they don't act
        // on the reset body.
        if (gameObject.GetComponent<SpringJoint>()){
            Destroy(gameObject.GetComponent<SpringJoint>());
        }

        if (rigidbody.hingeJoint){
            Destroy(rigidbody.hingeJoint);
        }

        if (rigidbody.constantForce){
            Destroy(rigidbody.constantForce);
        }
    }

    //ジョイント初期化
    void CreateDefaultJoint(){
        if (gameObject.GetComponent<SpringJoint>()){
            Destroy(gameObject.GetComponent<SpringJoint>());
        }

        if (rigidbody.hingeJoint){
            Destroy(rigidbody.hingeJoint);
        }

        if (rigidbody.constantForce){
            Destroy(rigidbody.constantForce);
        }

        // A hinge 0.6 units above the body's centre, in local space, is the pivot of the swing.
        var hingeJoint = gameObject.AddComponent<HingeJoint>();
        hingeJoint.transform.position = rigidbody.transform.position;
        hingeJoint.anchor = new Vector3(0.0f, 0.6f, 0.0f);

        var constantForce = gameObject.AddComponent<ConstantForce>();
        // A force along the body's local -Z keeps pushing the swing; swingForce sets its size.
        constantForce.relativeForce = new Vector3(0.0f,0.0f,-swingForce);
    }

    //手離し処理
    void ReleaseHandCore(){
        // The request is met; a later pass through the band must not release again.
        isReleaseHand = false;

        // Without the hinge and the force, the body flies freely under physics.
        if (rigidbody.hingeJoint){
            Destroy(rigidbody.hingeJoint);
        }

        if (rigidbody.constantForce){
            Destroy(rigidbody.constantForce);
        }

        // The device pose at release becomes the neutral pose for flight. It must be set before
        // StartGyroControll so the first flight frame already uses it.
        UpdateDefaultRotation();

        StartGyroControll();

        cameraController.StartFollow();

        // Keeps the last 120 swing frames: with 500 recorded, the 380 oldest are removed.
        if (replayDataList.Count > replaySwingDataMax){
            int deleteNum = replayDataList.Count - replaySwingDataMax;
            replayDataList.RemoveRange(0, deleteNum);
        }

        // Because this is zero, the first flight frame compares its height against 0.
        preHeight = 0.0f;

        audio.Stop();
        if (flyClip){
            audio.clip = flyClip;
            audio.pitch = 1;
            audio.loop = true;
            audio.Play();
        }
    }

    //============================================
    //public
    //--------------------------------------------
    //結果取得
    public bool Result(){
        // Set by WaitAndGoToResult; it stays true until a landing is judged.
        return isSuccess;
    }

    //デフォルト値の更新
    public void UpdateDefaultRotation(){
        defaultRotation = InputRotation();
    }

    //手離し処理依頼
    public void ReleaseHand(){
        // Only records the request; Update does the release once the body reaches the band.
        isReleaseHand = true;
    }

    //振り子開始
    public void StartSwing(){
        //initialize
        ResetPosition();
        // Must come after ResetPosition, which removes the old components before new ones are
        // added here.
        CreateDefaultJoint();
        StartRecording();

        isReplay = false;
        isReleaseHand = false;

        // Non-kinematic so the hinge and the force can move the body.
        rigidbody.isKinematic = false;

        if (kaitenClip){
            audio.clip = kaitenClip;
            audio.loop = true;
        }
    }

    //リプレイ開始
    public void StartReplay(){
        //initialize
        ResetPosition();

        // Recording stops so that replayed poses are not added to the list being played.
        isRecording = false;
        isReplay = true;
        replayCounter = 0;

        // Kinematic so physics does not move the body while Update sets its pose from the recorded
        // frames.
        rigidbody.isKinematic = true;
    }

    //リプレイアップロード
    public void Upload(){
        // Serializes the recorded frames to JSON and prints the text and its length.
        string str = JsonWriter.Serialize(replayDataList);
        print(str);
        print(str.Length);

        // Packs the JSON as an ASCII entry named "entry" into a zip in memory and prints the zip's
        // size. It then reads the zip back from the same stream and prints the extracted text.
        using (ZipFile zip = new ZipFile()){
            zip.AddEntry("entry", System.Text.Encoding.ASCII.GetBytes (str));

            using (MemoryStream zipStream = new MemoryStream()){
                zip.Save(zipStream);

                print(zipStream.Length);
                // Rewound so that ZipFile.Read starts at the beginning of what Save wrote.
                zipStream.Position = 0;

                using (ZipFile zip2 = ZipFile.Read(zipStream)){
                    using (MemoryStream entryStream = new MemoryStream()){
                        zip2["entry"].Extract(entryStream);

                        entryStream.Position = 0;
                        var streamReader = new StreamReader(entryStream);
                        print(streamReader.ReadToEnd());
                    }
                }
            }
        }

        // Parses the JSON back into a ReplayData array.
        JsonReader.Deserialize<ReplayData[]>(str);
    }
}
