/*
 * Sets up the home screen. It configures AdMob and shows a smart banner, connects to Google Play,
 * and shows the player's name once connected. Every frame it shows the running total score from
 * PlayerPrefs. On the first launch, marked by the bootO flag reading 0, the total is reset to zero
 * and the flag is set. Public methods start the game scene or open the leaderboards UI.
 */
using UnityEngine;

public class homeUI : MonoBehaviour {

	private const string LEADERBOARD_NAME = "leaderboard_best_scores";
	private const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	public UILabel playerLabel;
	private int tScore;
	private int isFBoot;
	
	//add admob
	private const string MY_BANNERS_AD_UNIT_ID = "YOUR_BANNER_AD_UNIT_ID";
	private const string MY_INTERSTISIALS_AD_UNIT_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	
	public UILabel tScoreLable;
	public UILabel rankLable;

	void Start () {

				// AdMob is initialised with the banner unit first; the following calls set the
				// interstitial unit and targeting, and CreateAdBanner then places a smart banner
				// at the lower centre.
				SA_Singleton<AndroidAdMobController>.instance.Init(MY_BANNERS_AD_UNIT_ID);
				SA_Singleton<AndroidAdMobController>.instance.SetInterstisialsUnitID(MY_INTERSTISIALS_AD_UNIT_ID);
				SA_Singleton<AndroidAdMobController>.instance.SetGender(GoogleGender.Male);
				SA_Singleton<AndroidAdMobController>.instance.AddKeyword("game");
				SA_Singleton<AndroidAdMobController>.instance.SetBirthday(1989, AndroidMonth.MARCH, 18);
				SA_Singleton<AndroidAdMobController>.instance.TagForChildDirectedTreatment(false);
				SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
				
				// The listener is registered before connect so the name label updates on
				// PLAYER_CONNECTED; when the connection is already up, the branch below calls
				// OnPlayerConnected directly.
				SA_Singleton<GooglePlayConnection>.instance.addEventListener(GooglePlayConnection.PLAYER_CONNECTED, OnPlayerConnected);
				playerLabel.text = "Disonnected";
				isFBoot = PlayerPrefs.GetInt("bootO");
		// A missing bootO key reads as 0, so this block runs only until the flag has been stored
		// as 1.
		if (isFBoot == 0) {
			PlayerPrefs.SetInt("tSScore", 0);
			tScore = PlayerPrefs.GetInt ("tSScore");
			tScoreLable.text=string.Empty + tScore;
			PlayerPrefs.SetInt("bootO", 1);
		}
				if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
						OnPlayerConnected();
				} else {
						SA_Singleton<GooglePlayConnection>.instance.connect();
				} 
	}

	void Update () {
				// Reading PlayerPrefs each frame keeps the label in step with tSScore changes made
				// elsewhere, such as the total that goUI saves.
				tScore = PlayerPrefs.GetInt ("tSScore");
				tScoreLable.text=string.Empty + tScore;
		}
		
		void OnDestroy() {
				if(!SA_Singleton<GooglePlayConnection>.IsDestroyed) {
						SA_Singleton<GooglePlayConnection>.instance.removeEventListener(GooglePlayConnection.PLAYER_CONNECTED, OnPlayerConnected);
				}
		}
		
		private void OnPlayerConnected() {
				playerLabel.text = SA_Singleton<GooglePlayManager>.instance.player.name;
		}

		public void loadGame()
		{
				Application.LoadLevel("_game");
		}

		public void loadleader()
		{
				SA_Singleton<GooglePlayManager>.instance.ShowLeaderBoardsUI();
		Debug.Log ("LB Clicked");
		}

}
