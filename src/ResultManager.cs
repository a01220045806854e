/*
 * Scores a recorded roll and keeps the high score. CalcScore makes one FrameScore per recorded
 * frame, whose move score is the whole degrees turned since the previous frame. It then reduces
 * the gyro-controlled frames to a run of distinct die orientations, matches that run against the
 * named patterns from CreateActionList, and attaches each match to the frame where it completes.
 * The static fields are shared state: Initialize must run before CalcScore, MenuGUI reads
 * frameScoreList afterward, and CheckHiScore compares score with hiScore and stores a new best
 * through PlayerPrefs.
 */
using System.Collections.Generic;

using System;
using UnityEngine;
using System.Text;

public class ResultManager : MonoBehaviour {
	
	//ƒdƒBƒƒS[ƒ‹ƒh
	public static List<Action> actionList;
	/// <summary>
	/// One entry per recorded frame, in order, so a frame index from CalcDiceState indexes it
	/// directly. Each CalcScore call clears and refills it.
	/// </summary>
	public static List<FrameScore> frameScoreList;
	public static int hiScore;
	/// <summary>
	/// Result of the last CalcScore: every move score plus every matched action score.
	/// </summary>
	public static int score;
	/// <summary>
	/// Written only by CheckHiScore; true when the last score beat the stored best.
	/// </summary>
	public static bool isHiScore;

	/// <summary>
	/// One die orientation. y_side is the face pointing up and z_side the face pointing toward -z,
	/// each numbered 1 to 6 by diceStateList. frame is the index of the recorded frame the state
	/// came from.
	/// </summary>
	public class DiceState{
		public int frame;
		public int y_side;
		public int z_side;
	}
	
	/// <summary>
	/// A named trick: its score and the ordered states the die must pass through.
	/// </summary>
	public class Action{
		public string name;
		public int score;
		public List<DiceState> stateList;
		
		//ŒŸŽš
		public List<int> CheckActionFrame(List<DiceState> checkList){
			// Returns the frame of each state that completes a match, so one pass can find a trick
			// several times. A null or empty pattern gives an empty list. For TOROKA, the
			// checkList states (1,3),(3,6),(6,4),(4,1) raise cnt to 4, then (1,3) matches the last
			// entry and its frame is added.
			List<int> resultList = new List<int>();
			int cnt = 0;

			if( stateList == null ){
				return resultList;
			}

			if( stateList.Count == 0 ){
				return resultList;
			}

			// Matches the pattern as a run of consecutive distinct states. The first and last
			// pattern states are often the same, so a 5-entry pattern covers a full turn. On a
			// mismatch the counter starts over, at the current state if it matches the first
			// entry. After a full match it resets to 0, so a shared end state cannot start the
			// next match.
			foreach ( DiceState checkState in  checkList) {
				DiceState state = stateList[cnt];
				if( ((checkState.y_side == state.y_side) && (checkState.z_side == state.z_side)) ){
					if( cnt == stateList.Count-1){
						
						// Logs each match to the Unity console.
						print("action:"+name);
						resultList.Add(checkState.frame);
						cnt=0;
					}else{
						cnt++;
					}
				}else{
					cnt = 0;
					// The breaking state may itself begin a new match.
					if( (stateList[0].y_side == checkState.y_side) && (stateList[0].z_side == checkState.z_side) ){
						cnt++;
					}
				}
			}
			
			return resultList;
		}
	}

	/// <summary>
	/// Score data for one recorded frame. actionList holds the tricks completed on that frame, and
	/// one Action instance can appear in many frames.
	/// </summary>
	public class FrameScore{
		public int moveScore;
		public List<Action> actionList;
	}

	/// <summary>
	/// Face normals in the die's own space, where side n is entry n-1. Side 1 is +y, 2 is -x, 3 is
	/// -z, 4 is +z, 5 is +x and 6 is -y, so opposite sides add up to 7.
	/// </summary>
	public static Vector3[] diceStateList = {
		new Vector3(0,1,0),
		new Vector3(-1,0,0),
		new Vector3(0,0,-1),
		new Vector3(0,0,1),
		new Vector3(1,0,0),
		new Vector3(0,-1,0)
	};
	
	/// <summary>
	/// Stores a new GUID under "guid" only when none exists and logs it. Then it starts an empty
	/// frameScoreList and builds the patterns.
	/// </summary>
	public static void Initialize () {
		if( !PlayerPrefs.HasKey("guid") ){
			PlayerPrefs.SetString("guid", GetUniqueIdentifier());
		}
		Debug.Log(PlayerPrefs.GetString("guid"));
		frameScoreList = new List<FrameScore>();
		
		CreateActionList();
		
	}
	
	/// <summary>
	/// Builds 18 patterns of five states each, with the same first and last state, worth 300, 500
	/// or 1000. They come in nine adjacent pairs with equal scores that visit the same states in
	/// reverse order. HOSAKI and TENJIRO, for example, keep side 1 up and turn the die about the
	/// vertical axis. The list is built in a local that hides the static field and is published
	/// only at the end.
	/// </summary>
	public static void CreateActionList()
	{
		List< Action > actionList = new List<Action>();
		List<DiceState> state; 
		
		{
			Action action = new Action();
			action.name = "TOROKA";
			action.score = 500;
			state = new List<DiceState>();
			state.Add (new DiceState{ y_side = 1 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 3 ,z_side = 6} );
			state.Add (new DiceState{ y_side = 6 ,z_side = 4} );
			state.Add (new DiceState{ y_side = 4 ,z_side = 1} );
			state.Add (new DiceState{ y_side = 1 ,z_side = 3} );
			action.stateList = state;
			actionList.Add(action);
		}
		
		{
			
			Action action = new Action();
			action.name = "MERUNA";
			action.score = 500;
			state = new List<DiceState>();
			state.Add (new DiceState{ y_side = 1 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 4 ,z_side = 1} );
			state.Add (new DiceState{ y_side = 6 ,z_side = 4} );
			state.Add (new DiceState{ y_side = 3 ,z_side = 6} );
			state.Add (new DiceState{ y_side = 1 ,z_side = 3} );
			action.stateList = state;
			actionList.Add(action);
		}
		{
			Action action = new Action();
			action.name = "HOSAKI";
			action.score = 1000;
			state = new List<DiceState>();
			state.Add (new DiceState{ y_side = 1 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 1 ,z_side = 5} );
			state.Add (new DiceState{ y_side = 1 ,z_side = 4} );
			state.Add (new DiceState{ y_side = 1 ,z_side = 2} );
			state.Add (new DiceState{ y_side = 1 ,z_side = 3} );
			
			action.stateList = state;
			actionList.Add(action);
		}
		
		{
			Action action = new Action();
			action.name = "TENJIRO";
			action.score = 1000;
			state = new List<DiceState>();
			state.Add (new DiceState{ y_side = 1 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 1 ,z_side = 2} );
			state.Add (new DiceState{ y_side = 1 ,z_side = 4} );
			state.Add (new DiceState{ y_side = 1 ,z_side = 5} );
			state.Add (new DiceState{ y_side = 1 ,z_side = 3} );
			action.stateList = state;
			actionList.Add(action);
		}
		
		{
			Action action = new Action();
			action.name = "RIKUMA";
			action.score = 300;
			state = new List<DiceState>();
			state.Add (new DiceState{ y_side = 6 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 6 ,z_side = 5} );
			state.Add (new DiceState{ y_side = 6 ,z_side = 4} );
			state.Add (new DiceState{ y_side = 6 ,z_side = 2} );
			state.Add (new DiceState{ y_side = 6 ,z_side = 3} );
			action.stateList = state;
			actionList.Add(action);
		}
		
		
		{
			Action action = new Action();
			action.name = "SOWADA";
			action.score = 300;
			state = new List<DiceState>();
			state.Add (new DiceState{ y_side = 6 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 6 ,z_side = 2} );
			state.Add (new DiceState{ y_side = 6 ,z_side = 4} );
			state.Add (new DiceState{ y_side = 6 ,z_side = 5} );
			state.Add (new DiceState{ y_side = 6 ,z_side = 3} );
			action.stateList = state;
			actionList.Add(action);
		}
		
		{
			Action action = new Action();
			action.name = "NAGIRI";
			action.score = 1000;
			state = new List<DiceState>();
			state.Add (new DiceState{ y_side = 1 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 2 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 6 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 5 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 1 ,z_side = 3} );
			action.stateList = state;
			actionList.Add(action);
		}
		{
			Action action = new Action();
			action.name = "YUMESO";
			action.score = 1000;
			state = new List<DiceState>();
			state.Add (new DiceState{ y_side = 1 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 5 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 6 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 2 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 1 ,z_side = 3} );
			action.stateList = state;
			actionList.Add(action);
		}
		{
			Action action = new Action();
			action.name = "KANEMI";
			action.score = 500;
			state = new List<DiceState>();
			state.Add (new DiceState{ y_side = 1 ,z_side = 4} );
			state.Add (new DiceState{ y_side = 2 ,z_side = 4} );
			state.Add (new DiceState{ y_side = 6 ,z_side = 4} );
			state.Add (new DiceState{ y_side = 5 ,z_side = 4} );
			state.Add (new DiceState{ y_side = 1 ,z_side = 4} );
			action.stateList = state;
			actionList.Add(action);
		}
		{
			Action action = new Action();
			action.name = "ROTSUKA";
			action.score = 500;
			state = new List<DiceState>();
			state.Add (new DiceState{ y_side = 1 ,z_side = 4} );
			state.Add (new DiceState{ y_side = 5 ,z_side = 4} );
			state.Add (new DiceState{ y_side = 6 ,z_side = 4} );
			state.Add (new DiceState{ y_side = 2 ,z_side = 4} );
			state.Add (new DiceState{ y_side = 1 ,z_side = 4} );
			action.stateList = state;
			actionList.Add(action);
		}
		{
			Action action = new Action();
			action.name = "FUMORI";
			action.score = 1000;
			state = new List<DiceState>();
			state.Add (new DiceState{ y_side = 1 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 5 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 1 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 2 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 1 ,z_side = 3} );
			action.stateList = state;
			actionList.Add(action);
		}
		
		{
			Action action = new Action();
			action.name = "KEDARU";
			action.score = 1000;
			state = new List<DiceState>();
			state.Add (new DiceState{ y_side = 1 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 2 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 1 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 5 ,z_side = 3} );
			state.Add (new DiceState{ y_side = 1 ,z_side = 3} );
			action.stateList = state;
			actionList.Add(action);
		}
		
		{
			Action action = new Action();
			action.name = "SABORI";
			action.score = 1000;
			state = new List<DiceState>();
			state.Add (new DiceState{ y_side = 4 ,z_side = 1} );
			state.Add (new DiceState{ y_side = 2 ,z_side = 1} );
			state.Add (new DiceState{ y_side = 3 ,z_side = 1} );
			state.Add (new DiceState{ y_side = 5 ,z_side = 1} );
			state.Add (new DiceState{ y_side = 4 ,z_side = 1} );
			action.stateList = state;
			actionList.Add(action);
		}
		
		{
			Action action = new Action();
			action.name = "MIZUHA";
			action.score = 1000;
			state = new List<DiceState>();
			state.Add (new DiceState{ y_side = 4 ,z_side = 1} );
			state.Add (new DiceState{ y_side = 5 ,z_side = 1} );
			state.Add (new DiceState{ y_side = 3 ,z_side = 1} );
			state.Add (new DiceState{ y_side = 2 ,z_side = 1} );
			state.Add (new DiceState{ y_side = 4 ,z_side = 1} );
			action.stateList = state;
			actionList.Add(action);
		}
		{
			Action action = new Action();
			action.name = "TOKINE";
			action.score = 1000;
			state = new List<DiceState>();
			state.Add (new DiceState{ y_side = 4 ,z_side = 1} );
			state.Add (new DiceState{ y_side = 4 ,z_side = 2} );
			state.Add (new DiceState{ y_side = 4 ,z_side = 6} );
			state.Add (new DiceState{ y_side = 4 ,z_side = 5} );
			state.Add (new DiceState{ y_side = 4 ,z_side = 1} );
			action.stateList = state;
			actionList.Add(action);
		}
		{
			Action action = new Action();
			action.name = "GORANE";
			action.score = 1000;
			state = new List<DiceState>();
			state.Add (new DiceState{ y_side = 4 ,z_side = 1} );
			state.Add (new DiceState{ y_side = 4 ,z_side = 5} );
			state.Add (new DiceState{ y_side = 4 ,z_side = 6} );
			state.Add (new DiceState{ y_side = 4 ,z_side = 2} );
			state.Add (new DiceState{ y_side = 4 ,z_side = 1} );
			action.stateList = state;
			actionList.Add(action);
		}
		{
			Action action = new Action();
			action.name = "JIKURA";
			action.score = 1000;
			state = new List<DiceState>();
			state.Add (new DiceState{ y_side = 3 ,z_side = 1} );
			state.Add (new DiceState{ y_side = 3 ,z_side = 2} );
			state.Add (new DiceState{ y_side = 3 ,z_side = 6} );
			state.Add (new DiceState{ y_side = 3 ,z_side = 5} );
			state.Add (new DiceState{ y_side = 3 ,z_side = 1} );
			action.stateList = state;
			actionList.Add(action);
		}
		{
			Action action = new Action();
			action.name = "WAKUNO";
			action.score = 1000;
			state = new List<DiceState>();
			state.Add (new DiceState{ y_side = 3 ,z_side = 1} );
			state.Add (new DiceState{ y_side = 3 ,z_side = 5} );
			state.Add (new DiceState{ y_side = 3 ,z_side = 6} );
			state.Add (new DiceState{ y_side = 3 ,z_side = 2} );
			state.Add (new DiceState{ y_side = 3 ,z_side = 1} );
			action.stateList = state;
			actionList.Add(action);
		}

		ResultManager.actionList = actionList;
		
	}
	
	
	/// <summary>
	/// hiScore keeps its current value when nothing has been saved yet.
	/// </summary>
	public static void LoadHiScore(){
		//キャッシュからハイスコアを取得する
		if (PlayerPrefs.HasKey("hi_score")){
			hiScore = PlayerPrefs.GetInt("hi_score");
		}
	}
	
	/// <summary>
	/// PlayerPrefs.Save writes the value out at once rather than waiting for Unity to do so.
	/// </summary>
	public static void SaveHiScore(){
		//キャッシュ上にハイスコアを保持する
		PlayerPrefs.SetInt("hi_score", hiScore);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Clears the in-memory scores and the stored key; isHiScore keeps its value.
	/// </summary>
	public static void ClearHiScore(){
		score = 0;
		hiScore = 0;
		PlayerPrefs.DeleteKey("hi_score");
	}
	
	
	/// <summary>
	/// dataList holds one entry per recorded frame, with rotation read as x, y, z, w. A move score
	/// is the angle to the previous rotation, truncated, so 12.7 degrees gives 12; the first frame
	/// is measured from identity. A frame without gyro control scores 0 but still becomes the
	/// reference for the next frame.
	/// </summary>
	public static void CalcScore( List<BodyController.ReplayData> dataList ){
		// Needs the list created by Initialize. The old FrameScores are dropped, so frame indices
		// start again at 0.
		frameScoreList.Clear();
		Quaternion preRotation = Quaternion.identity;
		score = 0;
		foreach( BodyController.ReplayData data in dataList){
			Quaternion rotate = new Quaternion ( data.rotation[0], data.rotation[1], data.rotation[2], data.rotation[3] );
			float angle = Quaternion.Angle( rotate,preRotation);
			int moveScore = (int)Mathf.Abs(angle);
			if( data.isGyroControll == false ){
				moveScore = 0;
			}
			preRotation = rotate;
			FrameScore frameScore = new FrameScore();
			frameScore.moveScore = moveScore;
			frameScore.actionList = new List<Action>();
			frameScoreList.Add( frameScore );
		}
		
		// Must come after the loop above, because CalcAction indexes frameScoreList by positions
		// in dataList.
		List<DiceState> checkList = CalcDiceState(dataList);
		
		CalcAction(checkList);
		
		// Two frames of 10 and 20 degrees plus one HOSAKI match give 10 + 20 + 1000 = 1030.
		foreach( FrameScore frameScore in frameScoreList ){
			score += frameScore.moveScore;
			if( frameScore.actionList.Count > 0 ){
				foreach( Action action in frameScore.actionList ){
					score += action.score;
				}
				
			}
		}

	}
	
	/// <summary>
	/// A tie does not count; only a strictly greater score is saved.
	/// </summary>
	public static void CheckHiScore(){
		if(ResultManager.score > hiScore ){
			hiScore = ResultManager.score;
			isHiScore = true;
			SaveHiScore();
		}else{
			isHiScore = false;
		}
		
	}
	
	
	/// <summary>
	/// Patterns are tried in actionList order, so a frame that completes several tricks lists them
	/// in that order. A trick matched twice is added to two frames.
	/// </summary>
	public static void CalcAction( List<DiceState> data ){
		foreach ( Action action in ResultManager.actionList) {
			List<int> resultList = action.CheckActionFrame(data); 
			
			//‰¼‚Éfirst
			if( resultList.Count > 0 ){
				foreach ( int frame in resultList ){
					frameScoreList[frame].actionList.Add(action);
				}
			}
		}
	}
	
	/// <summary>
	/// Checks which of the six face normals points most nearly up and which points most nearly
	/// along -z. Sides are numbered 1 to 6 by their order in diceStateList. A side is 0 when no
	/// face is within about 25 degrees, since the dot product must be above 0.9.
	/// </summary>
	public static DiceState CalcDiceStateCore(Quaternion rotation){
		Vector3 down = new Vector3(0,-1,0);
		Vector3 forward = new Vector3(0,0,1);
		float yThreshold = 0.9f;
		float zThreshold = 0.9f;
		int iy = 0;
		int iz = 0;
		for( int i=0;i < 6; i++ ){
			Vector3 v = rotation * diceStateList[i];
			v.Normalize();
			// vy is the rotated normal's y component and vz its negated z component. With the
			// identity rotation, side 1 gives vy = 1 and side 3 gives vz = 1, so the state is
			// (1,3), the first state of TOROKA and several other patterns.
			float vy= -Vector3.Dot(v,down);
			float vz= -Vector3.Dot(v,forward);
			
			if( vy > yThreshold ){
				iy = i+1;
				// Raising the threshold to the best value so far keeps the face closest to the
				// axis, not just the last face above 0.9.
				yThreshold = vy;
			}
			if( vz > zThreshold ){
				iz = i+1;
				zThreshold = vz;
			}
		}
		
		DiceState temp = new DiceState();
		// CalcDiceState sets the real frame index.
		temp.frame = 0 ;
		temp.y_side = iy;
		temp.z_side = iz;
		return temp;
	}
	
	/// <summary>
	/// frameNum counts every frame, skipped ones included, so each state's frame matches its
	/// position in the recorded list and in frameScoreList. Non-gyro frames, states with a side of
	/// 0 and repeats of the last kept state are dropped. So (1,3),(1,3),(0,3),(1,5) gives (1,3) at
	/// frame 0 and (1,5) at frame 3.
	/// </summary>
	public  static List<DiceState> CalcDiceState (List<BodyController.ReplayData> frames ){
		List<DiceState> checkList = new List<DiceState>();
		int frameNum = 0;
		foreach( BodyController.ReplayData frame in frames ){
			
			if( frame.isGyroControll == true ){
				
				Quaternion rotation = new Quaternion ( frame.rotation[0], frame.rotation[1], frame.rotation[2], frame.rotation[3] );
				DiceState dice = CalcDiceStateCore(rotation);
				
				if( dice.y_side > 0 && dice.z_side > 0) {
					if( checkList.Count == 0 ){
						dice.frame = frameNum;
						checkList.Add ( dice );
					}else{
						DiceState lastDice = checkList[checkList.Count-1];
						if( lastDice.y_side != dice.y_side || lastDice.z_side != dice.z_side){
							dice.frame = frameNum;
							checkList.Add ( dice );
						}
					}
				}
				
			}
			frameNum++;
		}
		
		return checkList;
	}
	
	/// <summary>
	/// Returns a new random GUID as a string; Initialize stores it only once.
	/// </summary>
	public static string GetUniqueIdentifier()
	{
		return Guid.NewGuid().ToString();
	}
}
