/*
 * Holds the current game phase, which MenuGUI reads and advances.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour {

	public enum Status{
		Title,
		Rolling,
		Action,
		Result,
		Replay
	};

	public Status status;
}
