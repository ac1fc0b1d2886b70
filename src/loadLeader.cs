/*
 * Connects to Google Play on start, shows the connected player's name in a label, and opens the
 * leaderboards UI when clicked.
 */
using UnityEngine;

public class loadLeader : MonoBehaviour {

		private const string LEADERBOARD_NAME = "leaderboard_best_scores";
		private const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
		public UILabel playerLabel;

		void Start () {

		// The listener is added before connect so the name appears once the player connects;
		// OnDestroy removes it unless the connection singleton is already gone.
		SA_Singleton<GooglePlayConnection>.instance.addEventListener(GooglePlayConnection.PLAYER_CONNECTED, OnPlayerConnected);
				playerLabel.text = "Player Disonnected";

				SA_Singleton<GooglePlayConnection>.instance.connect();
		}

		void OnDestroy() {
				if(!SA_Singleton<GooglePlayConnection>.IsDestroyed) {
						SA_Singleton<GooglePlayConnection>.instance.removeEventListener(GooglePlayConnection.PLAYER_CONNECTED, OnPlayerConnected);
				}
		}
		
		private void OnPlayerConnected() {
				playerLabel.text = SA_Singleton<GooglePlayManager>.instance.player.name;
		}

		void OnClick()
		{
				SA_Singleton<GooglePlayManager>.instance.ShowLeaderBoardsUI();
				Debug.Log ("LB Clicked");
		}
}
