/*
 * Connects to Google Play Games through the SA_Singleton managers and shows the outcome on screen.
 * Start subscribes handlers to connection, achievement, score, gift, account and token events,
 * then toggles the connection; OnDestroy removes the same twelve subscriptions. Most handlers
 * write to SA_StatusBar or open popups or Android dialogs. FixedUpdate keeps the avatar texture in
 * step with the connection state. Leaderboard loading and the gift prompt use listeners that
 * remove themselves when first called, so each request is answered once.
 */
using UnityEngine;
using System.Collections.Generic;
using UnionAssets.FLE;

public class playThis : MonoBehaviour {

	private const string LEADERBOARD_NAME = "leaderboard_best_scores";
	private const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID"; 
	private const string INCREMENTAL_ACHIEVEMENT_ID = "YOUR_ACHIEVEMENT_ID";
	public GameObject avatar;
	/// <summary>
	/// Captured in Start before any swap, so FixedUpdate can put the scene's own avatar texture
	/// back after a disconnect.
	/// </summary>
	Texture defaulttexture;
	public GameObject connectButton;
	public UILabel playerLabel;

	private int score = 100;
	
	void  Start (){
		// Shown until OnPlayerConnected replaces it with the player name and account.
		playerLabel.text = "Player Diconnected";
		// Reading Renderer.material gives this renderer its own material instance, so later
		// texture swaps affect only this avatar.
		defaulttexture = avatar.GetComponent<Renderer>().material.mainTexture;
		SA_Singleton<GooglePlayConnection>.instance.addEventListener(GooglePlayConnection.PLAYER_CONNECTED,  OnPlayerConnected);
		SA_Singleton<GooglePlayConnection>.instance.addEventListener(GooglePlayConnection.PLAYER_DISCONNECTED,  OnPlayerDisconnected);
		// ActionConnectionResultReceived, ActionOAuthTokenLoaded and
		// ActionAvailableDeviceAccountsLoaded are static C# events rather than string-keyed
		// listeners, so they are attached with += here and detached with -= in OnDestroy.
		GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;		
	
		SA_Singleton<GooglePlayManager>.instance.addEventListener(GooglePlayManager.ACHIEVEMENT_UPDATED, OnAchievementUpdated);
		SA_Singleton<GooglePlayManager>.instance.addEventListener(GooglePlayManager.SCORE_SUBMITED,  OnScoreSubmited);
		SA_Singleton<GooglePlayManager>.instance.addEventListener(GooglePlayManager.SCORE_REQUEST_RECEIVED,  OnScoreUpdated);
		
		SA_Singleton<GooglePlayManager>.instance.addEventListener(GooglePlayManager.SEND_GIFT_RESULT_RECEIVED,  OnGiftResult);
		SA_Singleton<GooglePlayManager>.instance.addEventListener(GooglePlayManager.PENDING_GAME_REQUEST_DETECTED,  OnPendingGiftsDetected);

		SA_Singleton<GooglePlayManager>.instance.addEventListener(GooglePlayManager.GAME_REQUSTES_ACCEPTED,  OnGameRequestAccepted);
		
		
		
		GooglePlayManager.ActionOAuthTokenLoaded += ActionOAuthTokenLoaded;
		GooglePlayManager.ActionAvailableDeviceAccountsLoaded += ActionAvailableDeviceAccountsLoaded;
		
		SA_Singleton<GooglePlayManager>.instance.addEventListener(GooglePlayManager.ACHIEVEMENTS_LOADED,  OnAchievmnetsLoadedInfoListner);
		
		Debug.Log("GooglePlayManager State  -> " + GooglePlayConnection.state.ToString());
		// Start toggles rather than always connecting: an existing connection is dropped, and
		// otherwise a connection is requested.
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			SA_Singleton<GooglePlayConnection>.instance.disconnect();			
		} else {
			SA_Singleton<GooglePlayConnection>.instance.connect();
		}

		// The state is read again after the call; if it still reports connected, the label is
		// filled in now instead of waiting for PLAYER_CONNECTED.
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			OnPlayerConnected();
		}
	}

	/// <summary>
	/// Each subscription made in Start is removed here, grouped by singleton; a group is skipped
	/// when IsDestroyed is true, so instance is only reached on a singleton that still exists.
	/// </summary>
	void OnDestroy() {
		if(!SA_Singleton<GooglePlayConnection>.IsDestroyed) {
			SA_Singleton<GooglePlayConnection>.instance.removeEventListener(GooglePlayConnection.PLAYER_CONNECTED,  OnPlayerConnected);
			SA_Singleton<GooglePlayConnection>.instance.removeEventListener(GooglePlayConnection.PLAYER_DISCONNECTED,  OnPlayerDisconnected);
			GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
		}

		if(!SA_Singleton<GooglePlayManager>.IsDestroyed) {
			SA_Singleton<GooglePlayManager>.instance.removeEventListener(GooglePlayManager.ACHIEVEMENT_UPDATED, OnAchievementUpdated);
			SA_Singleton<GooglePlayManager>.instance.removeEventListener(GooglePlayManager.SCORE_SUBMITED,  OnScoreSubmited);
			SA_Singleton<GooglePlayManager>.instance.removeEventListener(GooglePlayManager.SCORE_REQUEST_RECEIVED,  OnScoreUpdated);
			SA_Singleton<GooglePlayManager>.instance.removeEventListener(GooglePlayManager.SEND_GIFT_RESULT_RECEIVED,  OnGiftResult);
			SA_Singleton<GooglePlayManager>.instance.removeEventListener(GooglePlayManager.PENDING_GAME_REQUEST_DETECTED,  OnPendingGiftsDetected);
			SA_Singleton<GooglePlayManager>.instance.removeEventListener(GooglePlayManager.GAME_REQUSTES_ACCEPTED,  OnGameRequestAccepted);
			
			
			GooglePlayManager.ActionAvailableDeviceAccountsLoaded -= ActionAvailableDeviceAccountsLoaded;
			GooglePlayManager.ActionOAuthTokenLoaded -= ActionOAuthTokenLoaded;
			SA_Singleton<GooglePlayManager>.instance.removeEventListener(GooglePlayManager.ACHIEVEMENTS_LOADED,  OnAchievmnetsLoadedInfoListner);
		}
	}



	/// <summary>
	/// Same toggle as in Start; the outcome is reported through the handlers registered there.
	/// </summary>
	void ConncetButtonPress() {		
		Debug.Log("GooglePlayManager State  -> " + GooglePlayConnection.state.ToString());
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			SA_Singleton<GooglePlayConnection>.instance.disconnect();			
		} else {
			SA_Singleton<GooglePlayConnection>.instance.connect();
		}
	}

	/* Leaderboards */
	void loadLeaderBoards() {
		// The listener is added on each call and OnLeaderBoardsLoaded removes it when called, so
		// each LoadLeaderBoards request runs the handler once; it is registered before the load
		// starts.
		SA_Singleton<GooglePlayManager>.instance.addEventListener(GooglePlayManager.LEADERBOARD_DATA_LOADED,  OnLeaderBoardsLoaded);
		SA_Singleton<GooglePlayManager>.instance.LoadLeaderBoards();
	}
	
	private void showLeaderBoard() {
		SA_Singleton<GooglePlayManager>.instance.ShowLeaderBoardById(LEADERBOARD_ID);
	}

	private void showAchievementsUI() {
		SA_Singleton<GooglePlayManager>.instance.ShowAchievementsUI();
	}
	
	/// <summary>
	/// Runs every physics step. While connected, the player's icon replaces the avatar texture once
	/// the icon is non-null, and until then the current texture stays. Any other state restores
	/// defaulttexture.
	/// </summary>
	void FixedUpdate () {
		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {		
				
			if(SA_Singleton<GooglePlayManager>.instance.player.icon != null) {
				avatar.GetComponent<Renderer>().material.mainTexture = SA_Singleton<GooglePlayManager>.instance.player.icon;
			}
		} else {
			avatar.GetComponent<Renderer>().material.mainTexture = defaulttexture;
		}
	}
	
	private void Update() {
	}
	
	//---------------------------------------
	//	EVENTS
	//---------------------------------------
	private void OnAchievmnetsLoadedInfoListner() {
		
		GPAchievement ach = SA_Singleton<GooglePlayManager>.instance.GetAchievement(INCREMENTAL_ACHIEVEMENT_ID);
	}
	
	/// <summary>
	/// Removes itself before reading the result, so one registration yields one run. On success it
	/// logs each achievement's fields and shows the total, e.g. three loaded achievements give
	/// "Total Achievements: 3"; on failure the result message is shown instead.
	/// </summary>
	private void OnAchievementsLoaded(CEvent e) {
		SA_Singleton<GooglePlayManager>.instance.removeEventListener(GooglePlayManager.ACHIEVEMENTS_LOADED,  OnAchievementsLoaded);
		
		GooglePlayResult result = e.data as GooglePlayResult;
		if(result.isSuccess) {
			foreach(string aId in SA_Singleton<GooglePlayManager>.instance.achievements.Keys) {
				GPAchievement ach = SA_Singleton<GooglePlayManager>.instance.GetAchievement(aId);
				Debug.Log(ach.id);
				Debug.Log(ach.name);
				Debug.Log(ach.description);
				Debug.Log(ach.type);
				Debug.Log(ach.state);
				Debug.Log(ach.currentSteps);
				Debug.Log(ach.totalSteps);
			}
			SA_StatusBar.text = "Total Achievement: " + SA_Singleton<GooglePlayManager>.instance.achievements.Count.ToString();
			AN_PoupsProxy.showMessage("Achievments Loaded",  "Total Achievements: " + SA_Singleton<GooglePlayManager>.instance.achievements.Count.ToString());
		} else {
			SA_StatusBar.text = result.message;
			AN_PoupsProxy.showMessage("Achievments Loaded error: ",  result.message);
		}
	}

	//---------------------------------------
	//	Achievmetns Methods
	//---------------------------------------
	private void OnAchievementUpdated(CEvent e) {		
		GP_GamesResult result = e.data as GP_GamesResult;
		// The line break splits the text into two lines: the id first, then the result message.
		SA_StatusBar.text = "Achievment Updated: Id: " + result.achievementId + "\n status: " + result.message;		 	
		AN_PoupsProxy.showMessage("Achievment Updated ",  "Id: " + result.achievementId + "\n status: " + result.message);
	}
	
	
	
	
	//---------------------------------------
	//	Leaderboards Methods
	//---------------------------------------
	
	private void OnLeaderBoardsLoaded(CEvent e) {
		// One-shot: the listener added in loadLeaderBoards is dropped first.
		SA_Singleton<GooglePlayManager>.instance.removeEventListener(GooglePlayManager.LEADERBOARD_DATA_LOADED,  OnLeaderBoardsLoaded);
		
		GooglePlayResult result = e.data as GooglePlayResult;
		if(result.isSuccess) {
			
			
			// A missing board returns early, so UpdateBoardInfo runs only after a failure or when
			// the board exists.
			if(SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard(LEADERBOARD_ID) == null) {
				AN_PoupsProxy.showMessage("Leader boards loaded", LEADERBOARD_ID + " not found in leader boards list");
				return;
			}

			// Shows the current player's all-time global score taken from the loaded board data.
			SA_StatusBar.text = "leaderboard_best_scores  score  " + SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard(LEADERBOARD_ID).GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).score.ToString();
			AN_PoupsProxy.showMessage("leaderboard_best_scores  score",  SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard(LEADERBOARD_ID).GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).score.ToString());
		} else {
			SA_StatusBar.text = result.message;
			AN_PoupsProxy.showMessage("Leader-Boards Loaded error: ",  result.message);
		}
		
		UpdateBoardInfo();
	}
	
	private void UpdateBoardInfo() {
		GPLeaderBoard board = SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard(LEADERBOARD_ID);
		if(board != null) {
		}
		
	}

	private void OnScoreSubmited(CEvent e) {		
		GooglePlayResult result = e.data as GooglePlayResult;
		SA_StatusBar.text = "Score Submited:  " + result.message;
	}
	
	/// <summary>
	/// SCORE_REQUEST_RECEIVED is routed here; the handler takes no event argument and only calls
	/// UpdateBoardInfo.
	/// </summary>
	private void OnScoreUpdated() {
		UpdateBoardInfo();
	}
	
	private void OnPlayerDisconnected()
	{
		SA_StatusBar.text = "Player Diconnected";
		playerLabel.text = "Player Diconnected";
	}
	private void OnPlayerConnected()
	{
		SA_StatusBar.text = "Player Connected";
		// The label is the name followed by the account in parentheses, e.g. player "P1" on
		// account "acc1" gives "P1(acc1)".
		playerLabel.text =  SA_Singleton<GooglePlayManager>.instance.player.name + "(" + SA_Singleton<GooglePlayManager>.instance.currentAccount + ")";
	}
	
	private void ActionConnectionResultReceived (GooglePlayConnectionResult result) {
		// Both outcomes end with the result code in the status bar; only the log line differs.
		if(result.IsSuccess) {
			Debug.Log("Connected!");
		} else {
			Debug.Log("Cnnection failed with code: " + result.code.ToString());
		}
		SA_StatusBar.text = "ConnectionResul:  " + result.code.ToString();
	}
	
	
	//---------------------------------------
	//	Game request
	//---------------------------------------
	
	private void OnGiftResult(CEvent e) {
		GooglePlayGiftRequestResult result = e.data as GooglePlayGiftRequestResult;
		SA_StatusBar.text = "Gift Send Result:  " + result.code.ToString();
		
	}
	
	
	private void OnPendingGiftsDetected(CEvent e) {
		// The dialog only asks the question; OnPromtGiftDialogClose acts on the answer.
		AndroidDialog dialog	=  AndroidDialog.Create("Pending Gifts Detected", "You got few gifts from your friends, do you whant to take a look?");
		dialog.addEventListener(AndroidDialog.COMPLETE_ACTION, OnPromtGiftDialogClose);
	}
	
	private void OnPromtGiftDialogClose(CEvent e) {
		(e.dispatcher as AndroidDialog).removeEventListener(AndroidDialog.COMPLETE_ACTION, OnPromtGiftDialogClose);
		
		// Because the handler has already removed its own listener from the dialog that sent the
		// event, it runs once per dialog; only YES opens the requests-accept dialog, and any other
		// result is ignored.
		AndroidDialogResult result = (AndroidDialogResult)e.data;
		switch(result) {
		case AndroidDialogResult.YES:
			SA_Singleton<GooglePlayManager>.instance.ShowRequestsAccepDialog();
			break;
		}
		
	}
	
	private void OnGameRequestAccepted(CEvent e) {
		List<GPGameRequest> requests = e.data as List<GPGameRequest>;
		// Shows one popup per accepted request with its playload; an empty list shows nothing.
		foreach(GPGameRequest request in requests) {
			AN_PoupsProxy.showMessage("Gfit Accepted",  request.playload + " is excepted");
		}
	}
	
	//---------------------------------------
	//	Connection Method
	//---------------------------------------
	private void ActionAvailableDeviceAccountsLoaded(List<string> accounts) {
		// The text lists the manager's deviceGoogleAccountList rather than the accounts argument,
		// one account per line after the header; two accounts give the header plus two lines.
		string content =  "Device contains following google accounts:\n";
		foreach(string anAccount in SA_Singleton<GooglePlayManager>.instance.deviceGoogleAccountList) {
			content+= anAccount + "\n";
		}
		
		
		AndroidDialog dialog = AndroidDialog.Create("Accounts Loaded", content, "Sign With Fitst one", "Do Nothing");
		// The answer goes to SignDialogComplete.
		dialog.OnComplete += SignDialogComplete;
	}
	
	/// <summary>
	/// Only YES acts; any other result leaves the dialog closed without effect.
	/// </summary>
	private void SignDialogComplete(AndroidDialogResult res) {
		switch(res) {
		case AndroidDialogResult.YES:
			// Signs in with the first stored account, if the device holds one.
			if(SA_Singleton<GooglePlayManager>.instance.deviceGoogleAccountList.Count > 0) {
				SA_Singleton<GooglePlayConnection>.instance.connect(SA_Singleton<GooglePlayManager>.instance.deviceGoogleAccountList[0]);
			}
			break;
		}
		
	}
	
	private void ActionOAuthTokenLoaded(string token) {
		// Shows the manager's loadedAuthToken rather than the token argument.
		AN_PoupsProxy.showMessage("Token Loaded",  SA_Singleton<GooglePlayManager>.instance.loadedAuthToken);
	}
}
