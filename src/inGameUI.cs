/*
 * Switches between the start, in-game, pause and game-over panels by toggling their objects, and
 * freezes or resumes play through Time.timeScale. Play stays frozen with only the start panel
 * showing until gameStart runs. Replay and home load scenes by name.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

[AddComponentMenu("NGUI/Interaction/Button Activate")]

public class inGameUI : MonoBehaviour {

	public GameObject gameUIObj;
	public GameObject startUIObj;
	public GameObject pausUIObj;
	public GameObject goUIObj;

	void Start () 
	{

		Time.timeScale = 0.0f;
		NGUITools.SetActive (gameUIObj, false);
		NGUITools.SetActive (pausUIObj, false);
		NGUITools.SetActive (goUIObj, false);
	}
	
	public void gameStart()
	{
		Time.timeScale = 1f;
		NGUITools.SetActive (startUIObj, false);
		NGUITools.SetActive (gameUIObj, true);

	}

	public void gamePause()
	{
		Time.timeScale = 0.0f;
		NGUITools.SetActive (gameUIObj, false);
		NGUITools.SetActive (pausUIObj, true);
		
	}

	public void gameUnPause()
	{
		Time.timeScale = 1;
		NGUITools.SetActive (gameUIObj, true);
		NGUITools.SetActive (pausUIObj, false);
		
	}

	public void gameReplay()
	{

		Application.LoadLevel("_game");
	}

	public void goHome()
	{
		
		Application.LoadLevel("_home");
	}



}
