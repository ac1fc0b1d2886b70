using UnityEngine;

public class timerReset : MonoBehaviour {

	// Use this for initialization
	void Start () {

		// Time.timeScale carries over between scene loads, and the pause and start menus leave it
		// at 0, so this scene resets it to 1.
		Time.timeScale = 1;
	
	}
	

}
