/*
 * Keeps the running score and the flash label for one game. The ball reports each outcome through
 * AddScore, which adds the runs or, for 99, shows the out message instead. After three seconds it
 * saves the score under "tempScore" in PlayerPrefs and loads the "_over" scene. Flash messages
 * clear themselves two seconds after being set.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour
{
	private const string LEADERBOARD_NAME = "leaderboard_best_scores";
	private const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";

	public UILabel myScoreLable;
	public UILabel myFLable ;

	private int score;
	private int killValue;
	private string outMessage;
	private bool completed;
	private int tempScore;

	void Start()
	{

		score = 0;
		UpdateScore ();
		myFLable.text = "First Over";
		StartCoroutine(FlashReset ());
		// The upper bound of the int overload is exclusive, so outIndex is 0 to 4, one slot per
		// entry of outsMessages; the message stays fixed for the whole game.
		int outIndex = Random.Range(0, 5);
		string[] outsMessages = new string[5] {"Bowled", "Keeper Caught", "Leg Before Wicket", "Run Out", "Stumped"};
		outMessage = outsMessages[outIndex];
		PlayerPrefs.SetInt ("tempScore", 0);
	}

	public void AddScore(int newScoreValue)
	{

		if(newScoreValue == 99)
		{
			myFLable.text = outMessage;
			StartCoroutine(FlashReset ());
			StartCoroutine(LoadAfterSecond());
		}
		else
		{
			score += newScoreValue;

		}

		if (newScoreValue == 1)
		{
			myFLable.text = "Just a Run";
			StartCoroutine(FlashReset ());
		}else if (newScoreValue == 4)
		{
			myFLable.text = "Got a Four";
			StartCoroutine(FlashReset ());
		}else if (newScoreValue == 6)
		{
			myFLable.text = "Nice Sixer";
			StartCoroutine(FlashReset ());
		}

		UpdateScore();


	}

	void UpdateScore()
	{
		myScoreLable.text = "" + score;
	}




	IEnumerator LoadAfterSecond()
	{
		yield return new WaitForSeconds(3);
		PlayerPrefs.SetInt ("tempScore", score);
		Application.LoadLevel("_over");
	}

	IEnumerator FlashReset()
	{

		yield return new WaitForSeconds(2);
		myFLable.text = string.Empty;
	}

}
