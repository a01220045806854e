/*
 * Draws the menus and scores with Unity's immediate-mode GUI, one screen for each phase in
 * SceneManager.status. Each OnGUI call first draws the high score, then the widgets for the
 * current phase. A button press writes the next phase and drives BodyController, CameraController
 * and this object's AudioSource. Layout rectangles are given for a 640x960 reference screen and
 * moved onto the real screen by iP4toLiquid. Result totals are summed from
 * ResultManager.frameScoreList.
 */
using UnityEngine;

public class MenuGUI : MonoBehaviour {

	/// <summary>
	/// Vertical spacing, in reference pixels, between the rows of action names on the replay
	/// screen.
	/// </summary>
	const int buttonSizeOffset = 50;
	/// <summary>
	/// Pitch added per score level during a replay: pitch = 1 + level * scorePitch.
	/// </summary>
	public float scorePitch;

	///resource
	public Texture2D textureTitle;
	public Texture2D textureSydavel;
	public Texture2D textureStart;
	public Texture2D textureRelease;
	public Texture2D textureSuccess;
	public Texture2D textureFailed;
	public Texture2D textureReplay;
	public Texture2D textureRetry;
	public Font bitmapFont;
	public Font bitmapFont32;

	//bgm
	public AudioClip titleClip;
	public AudioClip kanseiClip;
	public AudioClip replayClip;

	SceneManager sceneManager;
	BodyController bodyController;
	CameraController cameraController;
	GUIStyle textStyleWhite;
	GUIStyle textStyleWhite32;
	GUIStyle textStyleRed;
	/// <summary>
	/// The screen size is read once here, so iP4toLiquid does not follow later resizes.
	/// </summary>
	int width;
	int height;
	/// <summary>
	/// Hundreds of points in the replay total as of the previous OnGUI call, kept to detect a
	/// change of level.
	/// </summary>
	int scoreLevel;
	
	/// <summary>
	/// The scene must contain objects named "Cube" and "Main Camera" that carry these controllers.
	/// GameObject.Find returns null otherwise, and the GetComponent calls then throw.
	/// </summary>
	void Awake(){
		width = Screen.width;
		height = Screen.height;
		sceneManager = GetComponent<SceneManager>();

		//get body controller from dice object
		GameObject body = GameObject.Find("Cube");
		bodyController = body.GetComponent<BodyController>();

		GameObject cam = GameObject.Find("Main Camera");
		cameraController = cam.GetComponent<CameraController>();
		
		//common text style
		textStyleWhite = new GUIStyle();
		textStyleWhite.font = bitmapFont;
		textStyleWhite.normal.textColor = Color.white;

		textStyleWhite32 = new GUIStyle();
		textStyleWhite32.font = bitmapFont32;
		textStyleWhite32.normal.textColor = Color.white;

		textStyleRed = new GUIStyle();
		textStyleRed.font = bitmapFont;
		textStyleRed.normal.textColor = Color.red;

		// Initialize creates frameScoreList and the trick patterns that scoring and the result
		// screens read.
		ResultManager.Initialize();
		ResultManager.LoadHiScore();

		//ƒƒCƒ“‰¹º
		audio.loop = true;
		// Starts this object's AudioSource on its assigned clip, looping, for the title screen.
		audio.Play();
	}

	/// <summary>
	/// Unity can call this several times per frame, once per GUI event, so it only draws and reacts
	/// to clicks. All phase state lives in sceneManager.status.
	/// </summary>
	void OnGUI(){

		ShowHighScore();

		SceneManager.Status status = sceneManager.status;

		//“ü—ÍГH‚ÌŽž‚É‰Ÿ‚¹‚éƒ{ƒ^ƒ“‚½‚¿
		switch ( status ){
		//^ƒCƒgƒ‹‰æ–Ê^
		case SceneManager.Status.Title:
			// Each screen draws its art with GUI.Box and covers it with an empty GUI.Button that
			// is 50 reference pixels larger on every side. For example, the start art at
			// (193,583,253,39) gets the tap area (143,533,353,139).
			GUI.Box ( iP4toLiquid(new Rect(83     ,193    ,476     ,158)),textureTitle , textStyleWhite );
			GUI.Box ( iP4toLiquid(new Rect(193    ,583    ,253     ,39 )),textureStart , textStyleWhite );
			if( GUI.Button( iP4toLiquid(new Rect(143,533 ,353,139)), "", textStyleWhite ) ){
				sceneManager.status = SceneManager.Status.Rolling;
				cameraController.ResetTransform();

				//ƒƒCƒ“‰¹Stop
				audio.Stop();
				// The one-shot kanseiClip and the body's own sound start only when kanseiClip is
				// assigned; otherwise the looping music just stops.
				if(kanseiClip){
					audio.clip = kanseiClip;
					audio.loop = false;
					audio.Play();
					bodyController.audio.Play();

				}

			}
			GUI.Box ( iP4toLiquid(new Rect(247    ,923    ,148     ,16 )),textureSydavel  , textStyleWhite );
			break;
			
		//^ƒ[ƒŠƒ“ƒOƒ{ƒ^ƒ“‰Ÿ‚µ‚½‚Ì?^
		case SceneManager.Status.Rolling:
			GUI.Box ( iP4toLiquid(new Rect(154    ,659    ,343     ,39 )),textureRelease, textStyleWhite );
			
			// No button leaves Action, so that screen shows only the high score until the status
			// is changed by other code.
			if( GUI.Button( iP4toLiquid(new Rect(104,609 ,443,139)), "", textStyleWhite ) ){
				sceneManager.status = SceneManager.Status.Action;
				bodyController.ReleaseHand();
				
			}
			
			break;
			
		//^ƒAƒNƒVƒ‡ƒ“?H(‚Ä‚«‚Æ[‚É—‰º)
		case SceneManager.Status.Action:
			break;
			
		//^ÅIŒ‹‰Êî•ñ•\Ž¦‰æ–Ê^
		case SceneManager.Status.Result:

			//ƒŠƒvƒŒƒCƒƒCƒ“‰¹º
			GUI.Box ( iP4toLiquid(new Rect(220    ,609    ,212     ,32 )),textureReplay, textStyleWhite );
			if( GUI.Button( iP4toLiquid(new Rect(170,559 ,312,132)), "", textStyleWhite ) ){
				sceneManager.status = SceneManager.Status.Replay;
				bodyController.StartReplay();
				// This only loads the clip, with looping off and normal pitch. It starts in
				// ShowReplayResult each time the score level changes.
				if(replayClip){
					audio.clip = replayClip;
					audio.loop = false;
					audio.pitch = 1.0f;
				}

			}
			GUI.Box ( iP4toLiquid(new Rect(252    ,867    ,146     ,26 )),textureRetry , textStyleWhite );
			// The Replay case repeats these same steps for its own Retry button.
			if( GUI.Button( iP4toLiquid(new Rect(202,817 ,246,126)), "", textStyleWhite ) ){
				sceneManager.status = SceneManager.Status.Rolling;
				bodyController.StartSwing();
				bodyController.audio.Play();
				cameraController.ResetTransform();
				cameraController.StopFollow();
				
			}
			ShowResult();
			
			break;
			
		case SceneManager.Status.Replay:
			//Œ‹‰Ê•\ŽžU½®
			GUI.Box ( iP4toLiquid(new Rect(252    ,867    ,146     ,26 )),textureRetry , textStyleWhite );
			if( GUI.Button( iP4toLiquid(new Rect(202,817 ,246,126)), "", textStyleWhite ) ){
				sceneManager.status = SceneManager.Status.Rolling;
				bodyController.StartSwing();
				bodyController.audio.Play();
				cameraController.ResetTransform();
				cameraController.StopFollow();
			}
			
			ShowReplayResult(bodyController.replayCounter);
			break;
		}
	}

	/// <summary>
	/// Placed at fixed screen pixels in the top-left corner, without iP4toLiquid scaling.
	/// </summary>
	void ShowHighScore(){
		string str = "HI-SCORE:" + ResultManager.hiScore.ToString();
		GUI.Label ( new Rect( 22, 23, 500, 80 ),str, textStyleWhite );
	}

	/// <summary>
	/// bodyController.Result() picks the success or failure banner, and only a success shows the
	/// totals.
	/// </summary>
	void ShowResult (){
		//¬Œ÷‚©Ž¸”s‚©
		if ( bodyController.Result() ){

			//ƒnƒCƒXƒRƒA‚Ìê‡‚Ístageclear‚¾‚¯
			if(ResultManager.isHiScore){
				//b—Ìa‚ðŽæ‚½‚Ì‚©!
				GUI.Label ( iP4toLiquid(new Rect( 165, 460 , 335, 39 )),textureSuccess, textStyleWhite );
			}else{
				GUI.Label ( iP4toLiquid(new Rect( 165, 460 , 335, 39 )),textureSuccess, textStyleWhite );
			}


			ShowTotalResult();


		}else{
			GUI.Label ( iP4toLiquid(new Rect( 176, 463 , 298, 39 )),textureFailed, textStyleRed );
			
		}
	}
	
	/// <summary>
	/// Recomputed on every GUI call. ALL equals ResultManager.score as CalcScore leaves it, because
	/// both add every move score and every matched action score.
	/// </summary>
	void ShowTotalResult(){
		int frameNum = ResultManager.frameScoreList.Count;

		int allScore = 0;
		int actionScore = 0;
		int artScore = 0;

		for(int i=0; i<frameNum; i++ ){
			// ART is the sum of the per-frame rotation scores, and TEC is the sum of the matched
			// action scores.
			foreach( ResultManager.Action action in ResultManager.frameScoreList[i].actionList ){
				actionScore += action.score;
			}
			ResultManager.FrameScore frameScore = ResultManager.frameScoreList[i];
			artScore += frameScore.moveScore;
		}
		allScore = actionScore + artScore;
		
		//¸‚«
		string sartScore = "ART:" + artScore.ToString();
		GUI.Label ( iP4toLiquid(new Rect( 219, 252, 270, 80 )),sartScore, textStyleWhite32 );
		
		//“Z
		string sactionScore = "TEC:" + actionScore.ToString();
		GUI.Label ( iP4toLiquid(new Rect( 219, 304, 270, 80 )),sactionScore, textStyleWhite32 );
		
		//‡Œv
		string sallScore = "ALL:" + allScore.ToString();
		GUI.Label ( iP4toLiquid(new Rect( 219, 358, 270, 80 )),sallScore, textStyleWhite32 );
	}
	
	/// <summary>
	/// Totals only the first replayCounter frames, so the numbers grow as the replay advances;
	/// replayCounter must not exceed frameScoreList.Count. Each matched action gets its own row at
	/// i*50 + 140, so the third row is at 240.
	/// </summary>
	void ShowReplayResult( int replayCounter ){
		int allScore = 0;
		int actionScore = 0;
		
		int artScore = 0;
		
		int i=0;
		// A counter of 0 marks a new replay, so the level starts again from zero.
		if( replayCounter == 0 ){ 
			scoreLevel = 0;
		}
		int preScoreLevel = scoreLevel;
		for(int cnt = 0; cnt < replayCounter; cnt++ ){
			foreach( ResultManager.Action action in ResultManager.frameScoreList[cnt].actionList ){
				actionScore += action.score;
				int posX = 80;
				int posY = i*buttonSizeOffset + 140;
				string str = action.name + ":" + action.score.ToString();

				GUI.Label ( iP4toLiquid(new Rect( posX, posY, 500, 80 )),str, textStyleWhite32 );
				i++;
			}
			ResultManager.FrameScore frameScore = ResultManager.frameScoreList[cnt];
			artScore += frameScore.moveScore;
		}
		
		allScore = actionScore + artScore;

		// Integer division gives one level per full 100 points, so 1234 gives level 12.
		scoreLevel = allScore/100;

		// The sound restarts only on the call where the level changes, so repeated GUI calls at
		// the same level leave it alone; level 0 stays silent. For example, level 12 with
		// scorePitch 0.01 plays at pitch 1.12.
		if(scoreLevel!= preScoreLevel && scoreLevel!= 0){
			audio.pitch = 1+scoreLevel*scorePitch;
			audio.Play();
		}
		
		//¸‚«
		string sartScore = "ART:" + artScore.ToString();
		GUI.Label ( iP4toLiquid(new Rect( 219, 610, 270, 80 )),sartScore, textStyleWhite32 );
		
		//‡Œv
		string sallScore = "ALL:" + allScore.ToString();
		GUI.Label ( iP4toLiquid(new Rect( 219, 663, 270, 80 )),sallScore, textStyleWhite32 );

	}

	//iphone4åº§æ¨™ç³»â†’liquidåº§æ¨™ç³»ã¸
	Rect iP4toLiquid ( Rect iPhone4Layout){
		//è§£åƒåº¦
		float baseWidth = 640f;
		// Scales the rectangle's center by the real screen size, as a fraction of 640x960, and
		// keeps its width and height in pixels. On a 1280x1920 screen, (193,583,253,39) has its
		// center (319.5,602.5) moved to (639,1205), which gives (512.5,1185.5,253,39).
		float baseHeight = 960f;
		//iphone4ä¸­å¤®
		Vector2 iP4Pos = new Vector2( iPhone4Layout.x + iPhone4Layout.width/2, iPhone4Layout.y + iPhone4Layout.height/2);
		//æ¯çŽ‡
		Vector2 prate = new Vector2( iP4Pos.x/baseWidth, iP4Pos.y/baseHeight);
		//æ–°ä»¶é«˜ã•
		float posX = width*prate.x - iPhone4Layout.width/2;
		float posY = height*prate.y - iPhone4Layout.height/2;
		//æ–°rect
		Rect liqLayout = new Rect(posX,posY,iPhone4Layout.width,iPhone4Layout.height);
		return liqLayout;
	}
}
