/*
 * Runs the game's scenes from typed text. Main reads lines, and Run turns each one into a tap, a
 * trigger contact, a message, a dialog answer, a Google Play notification or a level load, then
 * advances frames through Frames. Start registers the scene builders (Home, Game, Over, PlayThis),
 * and the engine calls one when its level loads. Report compares what is on screen with the shown
 * map and returns only the lines whose value changed, so shown is cleared whenever a whole new
 * scene should be printed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The host: builds the game's scenes as the scene files would hold them and turns typed commands
/// into what the engine, the touch screen and physics would do, printing what a player would see
/// change.
/// </summary>
public static class Host
{
	/// <summary>
	/// Last value printed for each key (scene, object name, "status", "balls in play", "ball");
	/// Report skips a key whose value has not changed.
	/// </summary>
	static readonly Dictionary<string, string> shown = new Dictionary<string, string>();
	/// <summary>
	/// Objects made by Panel, which Report prints as shown or hidden.
	/// </summary>
	static readonly HashSet<GameObject> panels = new HashSet<GameObject>();

	public static void Main()
	{
		Console.Write(Start());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// A failing command prints its message and the loop goes on with the next line; the
			// loop ends when input ends.
			try
			{
				Console.Write(Run(line));
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
	}

	/// <summary>
	/// Launches the game afresh in "_home" and returns what it shows.
	/// </summary>
	public static string Start()
	{
		// Reset also removes the objects kept across loads, so the Google Play singletons are made
		// anew with no accounts and nobody signed in.
		Engine.Reset();
		Engine.scenes["_home"] = Home;
		Engine.scenes["_game"] = Game;
		Engine.scenes["_over"] = Over;
		Engine.scenes["playThis"] = PlayThis;
		// Null keeps the status line out of Report until something sets it.
		SA_StatusBar.text = null;
		shown.Clear();
		Application.LoadLevel("_home");
		// The load happens at the end of this frame, and Frames then adds three more, so Start
		// runs four frames in all.
		Frames(1);
		return Report();
	}

	/// <summary>
	/// Carries out one typed command, then returns what changed.
	/// </summary>
	public static string Run(string command)
	{
		// Extra spaces are dropped; an empty line leaves no first word and falls through to the
		// help text.
		string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string arg = words.Length > 1 ? words[1] : null;
		switch (words.FirstOrDefault())
		{
		case "wait":
			// This counts frames, not seconds: 1 s is 1 / 0.02 = 50 frames and 2.9 s is 145.
			// Rounding keeps a float quotient just under a whole number from losing a frame. Game
			// time grows by only 0.02 × Time.timeScale per frame, so with a zero time scale a wait
			// moves no timers. The invariant culture reads "2.9" with a dot in any locale.
			Frames((int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / Engine.frameTime));
			break;
		case "tap":
			// The tap is seen as button down in the one frame run here and as button up in the
			// frame after, which the next command runs.
			Input.Tap();
			Frames(1);
			break;
		case "enter":
			Enter(arg);
			Frames(1);
			break;
		case "click":
			// Only active objects hear the message, so a method on a hidden panel is not called.
			// The list is copied first because handlers may add objects to Engine.objects.
			foreach (GameObject go in Engine.objects.Where(o => o.activeSelf).ToList()) go.SendMessage(arg);
			Frames(2);
			break;
		case "answer":
			// Objects are appended as they are made, so the last dialog found is the newest one.
			AndroidDialog dialog = Engine.objects.Select(o => o.GetComponent<AndroidDialog>()).LastOrDefault(d => d != null);
			if (dialog == null || (arg != "yes" && arg != "no")) throw new ArgumentException("answer yes or no to an open dialog");
			// Answer destroys the dialog at the end of a frame, and the two frames below run that
			// frame.
			dialog.Answer(arg == "yes" ? AndroidDialogResult.YES : AndroidDialogResult.NO);
			Frames(2);
			break;
		case "push":
			// Everything after the event name becomes the value: "push score B 7" sends "score"
			// with "B 7".
			GooglePlayManager.instance.Receive(arg, string.Join(' ', words.Skip(2)));
			Frames(1);
			break;
		case "load":
			Application.LoadLevel(arg);
			Frames(1);
			break;
		case "account":
			if (arg == null) throw new ArgumentException("account needs a NAME");
			// No frames run here. The account only waits for a later sign-in, such as one that a
			// following load starts.
			GooglePlayManager.instance.deviceGoogleAccountList.Add(arg);
			break;
		default:
			return "commands: wait SECONDS, tap, enter TAG, click METHOD, load SCENE, account NAME, answer yes|no, push EVENT [VALUE]\n";
		}
		return Report();
	}

	/// <summary>
	/// The newest ball meets the trigger with that tag; both sides get OnTriggerEnter.
	/// </summary>
	static void Enter(string tag)
	{
		// Clones are appended, so this finds the newest ball. The prefab is not in Engine.objects,
		// so it is never picked.
		GameObject ball = Engine.objects.LastOrDefault(o => o.tag == "Ball");
		GameObject trigger = GameObject.FindWithTag(tag);
		if (ball == null || trigger == null) throw new ArgumentException("no ball or no trigger tagged " + tag);
		// The ball is told first and the trigger second; a trigger with no Collider passes null.
		ball.SendMessage("OnTriggerEnter", trigger.GetComponent<Collider>());
		trigger.SendMessage("OnTriggerEnter", ball.GetComponent<Collider>());
	}

	/// <summary>
	/// Runs frames; a level loaded by one of them gets a frame to start, one for the answers to
	/// what its Start asked the phone and one to show them.
	/// </summary>
	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			// True means a level loaded at the end of frame i and the old scene's objects are
			// gone.
			if (Engine.Frame())
			{
				shown.Clear();
				// At least three frames follow a load. With Frames(1) and a load in frame 0,
				// frames 0 to 3 run; a load in frame 10 of a 50-frame wait leaves count at 50.
				count = Math.Max(count, i + 4);
			}
		}
	}

	/// <summary>
	/// Each thing on screen whose text changed since it was last shown.
	/// </summary>
	static string Report()
	{
		// Items print in list order. Keys are object names, so two objects with the same name
		// share one entry in shown.
		List<KeyValuePair<string, string>> now = new List<KeyValuePair<string, string>>();
		now.Add(new KeyValuePair<string, string>("scene", Engine.level));
		foreach (GameObject go in Engine.objects)
		{
			if (go.GetComponent<UILabel>() != null) now.Add(new KeyValuePair<string, string>(go.name, go.GetComponent<UILabel>().text));
			if (panels.Contains(go)) now.Add(new KeyValuePair<string, string>(go.name, go.activeSelf ? "shown" : "hidden"));
			if (go.GetComponent<Animator>() != null) now.Add(new KeyValuePair<string, string>(go.name, go.GetComponent<Animator>().state));
			if (go.GetComponent<Renderer>() != null) now.Add(new KeyValuePair<string, string>(go.name, go.GetComponent<Renderer>().material.mainTexture.name));
		}
		if (SA_StatusBar.text != null) now.Add(new KeyValuePair<string, string>("status", SA_StatusBar.text));
		List<GameObject> balls = Engine.objects.Where(o => o.tag == "Ball").ToList();
		// The ball count appears only in the game scene; the newest ball's velocity follows
		// whenever any ball exists.
		if (Engine.level == "_game") now.Add(new KeyValuePair<string, string>("balls in play", balls.Count.ToString()));
		if (balls.Count > 0) now.Add(new KeyValuePair<string, string>("ball", balls.Last().GetComponent<Rigidbody>().velocity.ToString()));
		StringBuilder text = new StringBuilder();
		foreach (KeyValuePair<string, string> item in now)
		{
			if (shown.TryGetValue(item.Key, out string old) && old == item.Value) continue;
			shown[item.Key] = item.Value;
			text.AppendLine(item.Key + ": " + item.Value);
		}
		return text.ToString();
	}

	/// <summary>
	/// The GameObject constructor adds the object to Engine.objects, so everything made here is in
	/// the scene at once.
	/// </summary>
	static GameObject Make(string name, string tag = "Untagged")
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		return go;
	}

	static UILabel Label(string name)
	{
		return Make(name).AddComponent<UILabel>();
	}

	static GameObject Panel(string name)
	{
		GameObject go = Make(name);
		panels.Add(go);
		return go;
	}

	static void Home()
	{
		homeUI home = Make("homeUI").AddComponent<homeUI>();
		home.playerLabel = Label("playerLabel");
		home.tScoreLable = Label("tScoreLable");
		home.rankLable = Label("rankLable");
		home.gameObject.AddComponent<timerReset>();
		Make("leaderboardButton").AddComponent<loadLeader>().playerLabel = Label("leaderboardPlayerLabel");
	}

	/// <summary>
	/// The references are set while the scene is built, before the first frame calls Start on these
	/// components.
	/// </summary>
	static void Game()
	{
		inGameUI ui = Make("inGameUI").AddComponent<inGameUI>();
		ui.startUIObj = Panel("startUI");
		ui.gameUIObj = Panel("gameUI");
		ui.pausUIObj = Panel("pauseUI");
		ui.goUIObj = Panel("gameOverUI");
		GameController controller = Make("GameController", "GameController").AddComponent<GameController>();
		controller.myScoreLable = Label("myScoreLable");
		controller.myFLable = Label("myFLable");

		// The ball prefab is an asset, not a scene object: only its clones run.
		GameObject prefab = Make("ball", "Ball");
		// Out of Engine.objects, the prefab's ball gets no Start or Update and is never counted or
		// reported. Instantiate copies its components field by field, so each clone starts with
		// speeds -20 and -12.
		Engine.objects.Remove(prefab);
		ball flight = prefab.AddComponent<ball>();
		flight.ballSpeed = -20;
		flight.bounceSpeed = -12;
		prefab.AddComponent<Rigidbody>();
		prefab.AddComponent<Collider>();

		GameObject bowler = Make("bowler");
		bowler.AddComponent<Animator>();
		bowler.AddComponent<SpawnBall>().prefabs = prefab;
		// Each trigger is named and tagged alike, so "enter Pitch" finds it by FindWithTag, and it
		// has a Collider for the ball to receive.
		foreach (string tag in new[] { "Hittable", "Pitch", "Ground2", "Ground4" }) Make(tag, tag).AddComponent<Collider>();
		GameObject fence = Make("Fence", "Fence");
		fence.AddComponent<Collider>();
		// The tests expect a four followed by this fence to make 4 + 6 = 10.
		fence.AddComponent<Fence>().scoreValue = 6;
		GameObject keeper = Make("Keeper", "Keeper");
		keeper.AddComponent<Collider>();
		keeper.AddComponent<Keeper>();
		Make("batter").AddComponent<batterAnim>();
	}

	static void Over()
	{
		goUI over = Make("goUI").AddComponent<goUI>();
		over.scoreLabel = Label("scoreLabel");
		over.debugLabel = Label("debugLabel");
		over.gameObject.AddComponent<timerReset>();
	}

	static void PlayThis()
	{
		playThis screen = Make("playThis").AddComponent<playThis>();
		screen.avatar = Make("avatar");
		// The tests expect this texture to give way to the player's icon on sign-in and to come
		// back on sign-out.
		screen.avatar.AddComponent<Renderer>().material = new Material { mainTexture = new Texture { name = "own texture" } };
		screen.connectButton = Make("connectButton");
		screen.playerLabel = Label("playerLabel");
	}
}
