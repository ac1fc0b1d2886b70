/*
 * Plays the game through Host.Run commands and checks labels, panels, scenes, saved prefs, balls
 * and printed output. xUnit makes a new instance for each test, so the constructor's Host.Start
 * gives every test a reset engine with empty PlayerPrefs and no Google accounts. The engine, the
 * prefs and the console are static, which is why parallel runs are turned off. The helpers look
 * objects up by name in Engine.objects, which after a level load holds only the new scene and the
 * kept objects.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Batting, dismissal, the menus, game over, home, the leaderboard button and the Google Play screen, played through the
/// example's scenes with typed commands. The engine's state is shared, so each test starts the game afresh.
/// </summary>
public class GameTests
{
	public GameTests()
	{
		Host.Start();
	}

	static void Play(params string[] commands)
	{
		// The reports that Run returns are dropped; the tests read state directly.
		foreach (string command in commands) Host.Run(command);
	}

	/// <summary>
	/// What the stand-ins print (banners, boards shown) while the commands run.
	/// </summary>
	static string Printed(params string[] commands)
	{
		// Debug.Log writes to the console, so swapping Console.Out catches pop-ups, dialogs,
		// banners and boards. The finally block puts the writer back even when a command throws.
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try
		{
			Play(commands);
		}
		finally
		{
			Console.SetOut(console);
		}
		return printed.ToString();
	}

	static UILabel Label(string name)
	{
		// Returns the first object with that name and throws when the current scene has none.
		return Engine.objects.First(o => o.name == name).GetComponent<UILabel>();
	}

	static string Text(string name)
	{
		return Label(name).text;
	}

	static bool Shown(string name)
	{
		return Engine.objects.First(o => o.name == name).activeSelf;
	}

	static string Avatar()
	{
		return Engine.objects.First(o => o.name == "avatar").GetComponent<Renderer>().material.mainTexture.name;
	}

	static Vector3 Flight()
	{
		// Returns the newest ball and throws when none is in play.
		return Engine.objects.Last(o => o.tag == "Ball").GetComponent<Rigidbody>().velocity;
	}

	static int Balls()
	{
		return Engine.objects.Count(o => o.tag == "Ball");
	}

	[Fact]
	public void HitsScoreAFourAndASix()
	{
		// One second after gameStart the ball meets Hittable, the tap hits it, and Ground4 scores
		// 4.
		Play("click loadGame", "click gameStart", "wait 1", "enter Hittable", "tap", "enter Ground4");
		Assert.Equal("4", Text("myScoreLable"));
		Assert.Equal("Got a Four", Text("myFLable"));
		// Six seconds bring the next ball. The fence's 6 makes 4 + 6 = 10, and no ball is left
		// afterward.
		Play("wait 6", "enter Hittable", "tap", "enter Fence");
		Assert.Equal("10", Text("myScoreLable"));
		Assert.Equal("Nice Sixer", Text("myFLable"));
		Assert.Equal(0, Balls());
	}

	[Fact]
	public void KeeperEndsTheInningsWithoutScoring()
	{
		// Ground2, reached with no tap, scores a single run.
		Play("click loadGame", "click gameStart", "wait 3", "enter Ground2");
		Assert.Equal("Just a Run", Text("myFLable"));
		Play("wait 6", "enter Keeper");
		// Any of the five dismissal messages is accepted, and the keeper adds nothing to the 1
		// already scored.
		Assert.Contains(Text("myFLable"), new[] { "Bowled", "Keeper Caught", "Leg Before Wicket", "Run Out", "Stumped" });
		Assert.Equal("1", Text("myScoreLable"));
		// The enter's frame plus 145 frames still shows the game, and 5 more frames load "_over".
		// The switch therefore comes about three seconds after the keeper, carrying the innings as
		// tempScore 1.
		Play("wait 2.9");
		Assert.Equal("_game", Engine.level);
		Play("wait 0.1");
		Assert.Equal("_over", Engine.level);
		Assert.Equal("1", Text("scoreLabel"));
		Assert.Equal(1, PlayerPrefs.GetInt("tempScore"));
	}

	[Fact]
	public void MenusShowPanelsAndLoadScenes()
	{
		Play("click loadGame");
		Assert.True(Shown("startUI"));
		Assert.False(Shown("gameUI"));
		Play("click gameStart");
		Assert.False(Shown("startUI"));
		Assert.True(Shown("gameUI"));
		Play("click gamePause");
		Assert.True(Shown("pauseUI"));
		Assert.False(Shown("gameUI"));
		Play("click gameUnPause");
		Assert.False(Shown("pauseUI"));
		Assert.True(Shown("gameUI"));
		// A replay reloads "_game". Text now reads the new scene's label, back at 0 after the
		// four.
		Play("wait 3", "enter Ground4", "click gameReplay");
		Assert.Equal("_game", Engine.level);
		Assert.Equal("0", Text("myScoreLable"));
		Play("click goHome");
		Assert.Equal("_home", Engine.level);
	}

	[Fact]
	public void ATapCountsOnlyInTheHitWindow()
	{
		Play("click loadGame", "click gameStart", "tap");
		// A tap before the ball reaches Hittable leaves its bowled speed of -20.
		Assert.Equal(-20, Flight().z);
		Play("enter Pitch");
		// The bounce off the pitch sets y to 5 and z to -12.
		Assert.Equal(5, Flight().y);
		Assert.Equal(-12, Flight().z);
		Play("enter Hittable", "tap");
		Vector3 hit = Flight();
		Assert.InRange(hit.z, 15, 40);
		Play("wait 0.1", "tap");
		// A second tap 0.1 s later leaves the flight as it was.
		Assert.Equal(hit, Flight());
	}

	[Fact]
	public void AMessageClearsTwoSecondsAfterItShows()
	{
		// At 1.9 s (95 frames) the first message is still up, and 5 more frames clear it. The same
		// two seconds apply to "Got a Four".
		Play("click loadGame", "click gameStart", "wait 1.9");
		Assert.Equal("First Over", Text("myFLable"));
		Play("wait 0.1");
		Assert.Equal("", Text("myFLable"));
		Play("enter Ground4", "wait 1.9");
		Assert.Equal("Got a Four", Text("myFLable"));
		Play("wait 0.1");
		Assert.Equal("", Text("myFLable"));
	}

	[Fact]
	public void ABallComesAtOnceThenEverySixSeconds()
	{
		Play("click loadGame");
		Animator bowler = Engine.objects.First(o => o.name == "bowler").GetComponent<Animator>();
		// The first ball is already thrown during the load frames, while the start menu is up.
		Assert.Equal("Throw", bowler.state);
		Assert.Equal(1, Balls());
		Play("click gameStart", "wait 0.9");
		Assert.Equal("Throw", bowler.state);
		Play("wait 0.1");
		// The bowler is back to Idle 0.9 + 0.1 = 1 s after gameStart.
		Assert.Equal("Idle", bowler.state);
		Play("wait 4.9");
		Assert.Equal(1, Balls());
		Play("wait 0.1");
		Assert.Equal("Throw", bowler.state);
		// The second ball comes at 0.9 + 0.1 + 4.9 + 0.1 = 6 s after gameStart.
		Assert.Equal(2, Balls());
		Play("wait 9");
		Assert.Equal(2, Balls());
	}

	[Fact]
	public void PlayIsFrozenBehindTheStartMenuAndWhilePaused()
	{
		// Frames still run during this wait, but game time grows by 0.02 × Time.timeScale per
		// frame. Ten seconds behind the start menu bring no new ball and leave the first message
		// up.
		Play("click loadGame", "wait 10");
		Assert.Equal(1, Balls());
		Assert.Equal("First Over", Text("myFLable"));
		Play("click gameStart", "wait 1", "click gamePause", "wait 10");
		Assert.Equal(1, Balls());
		Assert.Equal("First Over", Text("myFLable"));
		Play("click gameUnPause", "wait 1");
		// One second before the pause and one after make the two seconds the message needs.
		Assert.Equal("", Text("myFLable"));
	}

	[Fact]
	public void GameOverAddsTheInningsToTheTotalAndSubmitsIt()
	{
		// The account is added before "_home" loads, so that load's sign-in finds it. The single
		// innings of 4 then becomes both the total and the board's best.
		Play("account ann@example.com", "load _home", "click loadGame", "click gameStart", "enter Ground4", "wait 6", "enter Keeper", "wait 3");
		Assert.Equal("4", Text("scoreLabel"));
		Assert.Equal(4, PlayerPrefs.GetInt("tSScore"));
		// The label puts "Score Submited:  " before SubmitScore's message "SCORE to BOARD, best
		// BEST".
		Assert.Equal("Score Submited:  4 to leaderboard_best_scores, best 4", Text("debugLabel"));
		Play("click gameReplay");
		Assert.Equal("_game", Engine.level);
	}

	[Fact]
	public void HomeShowsTheBannerThePlayerAndTheTotal()
	{
		Assert.Contains("[AdMob] banner SMART_BANNER at LowerCenter, unit YOUR_BANNER_AD_UNIT_ID", Printed("account ann@example.com", "load _home"));
		Assert.Equal("ann", Text("playerLabel"));
		PlayerPrefs.SetInt("tSScore", 7);
		// One frame of 0.02 s is enough for the label to show a total changed outside the game.
		Play("wait 0.02");
		Assert.Equal("7", Text("tScoreLable"));
		Assert.Contains("[Google Play] leaderboards", Printed("click loadleader"));
		Play("click loadGame");
		Assert.Equal("_game", Engine.level);
	}

	[Fact]
	public void TheLeaderboardButtonNamesThePlayerAndShowsTheBoards()
	{
		Play("account ann@example.com", "load _home");
		Assert.Equal("ann", Text("leaderboardPlayerLabel"));
		Assert.Contains("[Google Play] leaderboards", Printed("click OnClick"));
	}

	[Fact]
	public void TheRunningTotalIsResetOnTheFirstLaunchOnly()
	{
		// Start's home load already ran as the first launch, so a total set now survives the next
		// home load.
		PlayerPrefs.SetInt("tSScore", 7);
		Play("load _home");
		Assert.Equal("7", Text("tScoreLable"));
		// Putting bootO back to 0 makes the next home load act as a first launch and zero the
		// total.
		PlayerPrefs.SetInt("bootO", 0);
		Play("load _home");
		Assert.Equal("0", Text("tScoreLable"));
	}

	[Fact]
	public void ASubmitWaitsForTheSignInAndFailsWithNobodySignedIn()
	{
		PlayerPrefs.SetInt("tempScore", 3);
		Play("load _over");
		// The label is held so it can be checked after its scene is replaced: it keeps its old
		// text, and later results do not reach it.
		UILabel left = Label("debugLabel");
		Assert.Equal("Score Submited:  sign-in required", left.text);
		// The innings joins the total even when the submit fails.
		Assert.Equal(3, PlayerPrefs.GetInt("tSScore"));
		Play("account ann@example.com", "load _over");
		Assert.Equal("Score Submited:  3 to leaderboard_best_scores, best 3", Text("debugLabel"));
		Assert.Equal("Score Submited:  sign-in required", left.text);
	}

	[Fact]
	public void AConnectWithNoSuchAccountFailsAndLeavesTheLabelsOfAScreenLeft()
	{
		// No account was added, so a second of frames leaves the home scene signed out.
		Play("wait 1");
		Assert.Equal(GPConnectionState.STATE_DISCONNECTED, GooglePlayConnection.state);
		UILabel player = Label("playerLabel"), button = Label("leaderboardPlayerLabel");
		Assert.Equal("Disonnected", player.text);
		Assert.Equal("Player Disonnected", button.text);
		// The reload makes new labels, and the held labels from the scene that was left keep their
		// old text.
		Play("account ann@example.com", "load _home");
		Assert.Equal("ann", Text("playerLabel"));
		Assert.Equal("Disonnected", player.text);
		Assert.Equal("Player Disonnected", button.text);
	}

	[Fact]
	public void TheGooglePlayScreenSignsInAndItsButtonTogglesThat()
	{
		Play("account ann@example.com", "load playThis");
		// The label joins the name before "@" with the full account.
		Assert.Equal("ann(ann@example.com)", Text("playerLabel"));
		Assert.Equal("ConnectionResul:  SUCCESS", SA_StatusBar.text);
		// The sign-in names the icon texture after the name before "@".
		Assert.Equal("ann's icon", Avatar());
		Play("click ConncetButtonPress");
		Assert.Equal("Player Diconnected", Text("playerLabel"));
		Assert.Equal("own texture", Avatar());
		Play("click ConncetButtonPress");
		Assert.Equal("ann(ann@example.com)", Text("playerLabel"));
		Assert.Equal("ann's icon", Avatar());
	}

	[Fact]
	public void TheGooglePlayScreenSignsOutWhenOpenedSignedIn()
	{
		// The connection singleton survives loads, so playThis opens already signed in from
		// "_home" and is expected to sign out.
		Play("account ann@example.com", "load _home", "load playThis");
		Assert.Equal(GPConnectionState.STATE_DISCONNECTED, GooglePlayConnection.state);
		Assert.Equal("Player Diconnected", Text("playerLabel"));
	}

	[Fact]
	public void TheGooglePlayScreenShowsThePlayersScoreAndTheBoards()
	{
		Play("account ann@example.com", "load playThis");
		// Called directly, so no frames run; the board now holds ann's 7.
		GooglePlayManager.instance.SubmitScore("YOUR_LEADERBOARD_ID", 7);
		Assert.Contains("[pop-up] leaderboard_best_scores  score: 7", Printed("click loadLeaderBoards"));
		Assert.Equal("leaderboard_best_scores  score  7", SA_StatusBar.text);
		Assert.Contains("[Google Play] leaderboard YOUR_LEADERBOARD_ID: ann 7", Printed("click showLeaderBoard"));
		Assert.Contains("[Google Play] achievements: none", Printed("click showAchievementsUI"));
	}

	[Fact]
	public void LoadingTheBoardsTellsOfAMissingBoardAndOfNobodySignedIn()
	{
		Play("account ann@example.com", "load playThis");
		// No score was submitted, so no board exists and the lookup by id fails.
		Assert.Contains("YOUR_LEADERBOARD_ID not found in leader boards list", Printed("click loadLeaderBoards"));
		Play("click ConncetButtonPress");
		// After the button signs out, LoadLeaderBoards answers with isSuccess false.
		Assert.Contains("[pop-up] Leader-Boards Loaded error: : sign-in required", Printed("click loadLeaderBoards"));
		Assert.Equal("sign-in required", SA_StatusBar.text);
	}

	[Fact]
	public void TheGooglePlayScreenShowsTheNotifications()
	{
		// The account is added only after the load, so the screen opens signed out.
		Play("load playThis", "account ann@example.com");
		Assert.Contains("[dialog] Pending Gifts Detected", Printed("push pending bat"));
		// Answering yes accepts the pending request carrying "bat".
		Assert.Contains("[pop-up] Gfit Accepted: bat is excepted", Printed("answer yes"));
		Assert.Contains("[dialog] Accounts Loaded", Printed("push accounts"));
		Play("answer yes");
		// Two frames after the yes, the account is signed in.
		Assert.Equal("ann(ann@example.com)", Text("playerLabel"));
		Assert.Contains("[pop-up] Token Loaded: abc", Printed("push token abc"));
		Play("push gift SUCCESS");
		Assert.Equal("Gift Send Result:  SUCCESS", SA_StatusBar.text);
		Play("push achievement YOUR_ACHIEVEMENT_ID");
		// The first push makes the achievement at 0 steps and adds one.
		Assert.Equal("Achievment Updated: Id: YOUR_ACHIEVEMENT_ID\n status: steps 1", SA_StatusBar.text);
		Play("push score YOUR_LEADERBOARD_ID 7");
		// A score push goes through SubmitScore, so it needs the sign-in made above.
		Assert.Equal("Score Submited:  7 to YOUR_LEADERBOARD_ID, best 7", SA_StatusBar.text);
	}

	[Fact]
	public void ADialogAnsweredNoDoesNothing()
	{
		Play("load playThis", "account ann@example.com", "push pending bat");
		Assert.DoesNotContain("[pop-up]", Printed("answer no"));
		Play("push accounts", "answer no");
		// Answering no to the accounts dialog leaves the player signed out.
		Assert.Equal(GPConnectionState.STATE_DISCONNECTED, GooglePlayConnection.state);
	}
}
