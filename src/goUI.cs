/*
 * Runs the screen shown after a round. On start it adds the round's score, read from PlayerPrefs,
 * to the stored running total and shows the round's score. It then submits that score to the
 * Google Play leaderboard, connecting first if needed. Submit results are written to a debug
 * label, both subscriptions are removed on destroy, and two public methods load the game or home
 * scene.
 */
using UnityEngine;
using UnionAssets.FLE;

public class goUI : MonoBehaviour {

	private const string LEADERBOARD_NAME = "leaderboard_best_scores";
	private const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	private int scoreTD;
	private int score;
	private int totalScore;
	private int inningsScore;
	public UILabel scoreLabel;
	public UILabel debugLabel;
	
	void Start()
	{
				// Example: a tempScore of 12 and a tSScore of 30 store a new tSScore of 42 and
				// display 12.
				inningsScore = PlayerPrefs.GetInt("tempScore");
				score = PlayerPrefs.GetInt("tSScore");
				totalScore = score + inningsScore;
				PlayerPrefs.SetInt("tSScore", totalScore); 
				scoreLabel.text=string.Empty + inningsScore;

				// The listener is added before any submit, so the result of either submit path
				// reaches OnScoreSubmited.
				SA_Singleton<GooglePlayManager>.instance.addEventListener(GooglePlayManager.SCORE_SUBMITED, OnScoreSubmited);
				if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
						SA_Singleton<GooglePlayManager>.instance.SubmitScore(LEADERBOARD_NAME, inningsScore);
				} else {
						// The score is submitted once the connection result arrives.
						GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
						SA_Singleton<GooglePlayConnection>.instance.connect();
				}
		}

		void OnDestroy() {
				if(!SA_Singleton<GooglePlayManager>.IsDestroyed) {
						SA_Singleton<GooglePlayManager>.instance.removeEventListener(GooglePlayManager.SCORE_SUBMITED, OnScoreSubmited);
				}
				GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
		}

		private void ActionConnectionResultReceived(GooglePlayConnectionResult result) {
				// Unsubscribes first so that a later connection result does not submit the same
				// score again.
				GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
				SA_Singleton<GooglePlayManager>.instance.SubmitScore(LEADERBOARD_NAME, inningsScore);
		}

		private void OnScoreSubmited(CEvent e) {
				// The cast uses as, so a payload that is not a GooglePlayResult gives null here.
				GooglePlayResult result = e.data as GooglePlayResult;
				debugLabel.text = "Score Submited:  " + result.message;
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
