// Stand-in for the Android plug-in: Google Play Games (sign-in, leaderboards, achievements, game
// requests), AdMob ads, native dialogs, pop-ups and the status bar. No Google service or ad server
// is reached: the phone's Google accounts are the ones the example adds, a sign-in answers on the
// next frame, leaderboards are kept in memory for the run, the ad and show-UI calls, dialogs and
// pop-ups print what they would show, and the example answers dialogs and sends the notifications.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnionAssets.FLE;

namespace UnionAssets.FLE
{
	public class CEvent
	{
		public object data;
		public object dispatcher;
	}

	/// <summary>
	/// Listeners kept per event name, with or without the event.
	/// </summary>
	public class EventDispatcher : MonoBehaviour
	{
		readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

		public void addEventListener(string eventName, Action handler)
		{
			Listeners(eventName).Add(handler);
		}

		public void addEventListener(string eventName, Action<CEvent> handler)
		{
			Listeners(eventName).Add(handler);
		}

		public void removeEventListener(string eventName, Action handler)
		{
			Listeners(eventName).Remove(handler);
		}

		public void removeEventListener(string eventName, Action<CEvent> handler)
		{
			Listeners(eventName).Remove(handler);
		}

		public void dispatch(string eventName, object data = null)
		{
			foreach (Delegate handler in Listeners(eventName).ToList())
			{
				if (handler is Action plain)
					plain();
				else
					((Action<CEvent>)handler)(new CEvent { data = data, dispatcher = this });
			}
		}

		List<Delegate> Listeners(string eventName)
		{
			if (!listeners.ContainsKey(eventName)) listeners[eventName] = new List<Delegate>();
			return listeners[eventName];
		}
	}
}

/// <summary>
/// One object of T that survives scene loads, made on first use.
/// </summary>
public class SA_Singleton<T> : EventDispatcher where T : Component, new()
{
	static T made;

	public static T instance
	{
		get
		{
			if (IsDestroyed)
			{
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				made = go.AddComponent<T>();
			}
			return made;
		}
	}

	public static bool IsDestroyed
	{
		get { return made == null || made.gameObject.destroyed; }
	}
}

public enum GPConnectionState
{
	STATE_DISCONNECTED,
	STATE_CONNECTED
}

public enum GP_ConnectionResultCode
{
	SUCCESS,
	INVALID_ACCOUNT
}

public class GooglePlayConnectionResult
{
	public GP_ConnectionResultCode code;

	public bool IsSuccess
	{
		get { return code == GP_ConnectionResultCode.SUCCESS; }
	}
}

public class GooglePlayResult
{
	public bool isSuccess;
	public string message;
}

public class GP_GamesResult : GooglePlayResult
{
	public string achievementId;
}

public class GooglePlayGiftRequestResult
{
	public string code;
}

public class GooglePlayerTemplate
{
	public string name;
	public Texture icon;
}

public class GPGameRequest
{
	public string playload;
}

public class GPAchievement
{
	public string id;
	public string name;
	public string description;
	public string type;
	public string state;
	public int currentSteps;
	public int totalSteps;
}

public enum GPBoardTimeSpan
{
	ALL_TIME
}

public enum GPCollectionType
{
	GLOBAL
}

public class GPScore
{
	public long score;
}

public class GPLeaderBoard
{
	internal readonly Dictionary<string, long> best = new Dictionary<string, long>();

	/// <summary>
	/// The signed-in player's best; the board keeps one time span and collection.
	/// </summary>
	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		return new GPScore { score = best.GetValueOrDefault(GooglePlayManager.instance.currentAccount ?? "") };
	}
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public const string PLAYER_CONNECTED = "player_connected";
	public const string PLAYER_DISCONNECTED = "player_disconnected";

	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	GPConnectionState connectionState = GPConnectionState.STATE_DISCONNECTED;

	public static GPConnectionState state
	{
		get { return instance.connectionState; }
	}

	/// <summary>
	/// Signs in with the phone's first Google account.
	/// </summary>
	public void connect()
	{
		connect(GooglePlayManager.instance.deviceGoogleAccountList.FirstOrDefault());
	}

	/// <summary>
	/// Signs in with that account; the result comes on the next frame, as from the service.
	/// </summary>
	public void connect(string accountName)
	{
		StartCoroutine(SignIn(accountName));
	}

	IEnumerator SignIn(string accountName)
	{
		yield return null;
		GooglePlayManager manager = GooglePlayManager.instance;
		if (!manager.deviceGoogleAccountList.Contains(accountName))
		{
			ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { code = GP_ConnectionResultCode.INVALID_ACCOUNT });
			yield break;
		}
		string name = accountName.Split('@')[0];
		manager.player = new GooglePlayerTemplate { name = name, icon = new Texture { name = name + "'s icon" } };
		manager.currentAccount = accountName;
		connectionState = GPConnectionState.STATE_CONNECTED;
		dispatch(PLAYER_CONNECTED);
		ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { code = GP_ConnectionResultCode.SUCCESS });
	}

	public void disconnect()
	{
		connectionState = GPConnectionState.STATE_DISCONNECTED;
		dispatch(PLAYER_DISCONNECTED);
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public const string SCORE_SUBMITED = "score_submited";
	public const string SCORE_REQUEST_RECEIVED = "score_request_received";
	public const string LEADERBOARD_DATA_LOADED = "leaderboard_data_loaded";
	public const string ACHIEVEMENT_UPDATED = "achievement_updated";
	public const string ACHIEVEMENTS_LOADED = "achievements_loaded";
	public const string SEND_GIFT_RESULT_RECEIVED = "send_gift_result_received";
	public const string PENDING_GAME_REQUEST_DETECTED = "pending_game_request_detected";
	public const string GAME_REQUSTES_ACCEPTED = "game_requests_accepted";

	public static event Action<string> ActionOAuthTokenLoaded;
	public static event Action<List<string>> ActionAvailableDeviceAccountsLoaded;

	public GooglePlayerTemplate player;
	public string currentAccount;
	public string loadedAuthToken;
	public List<string> deviceGoogleAccountList = new List<string>();
	public Dictionary<string, GPAchievement> achievements = new Dictionary<string, GPAchievement>();
	readonly Dictionary<string, GPLeaderBoard> leaderBoards = new Dictionary<string, GPLeaderBoard>();
	readonly List<GPGameRequest> pendingGameRequests = new List<GPGameRequest>();

	public GPLeaderBoard GetLeaderBoard(string leaderboardId)
	{
		return leaderBoards.TryGetValue(leaderboardId, out GPLeaderBoard board) ? board : null;
	}

	public GPAchievement GetAchievement(string achievementId)
	{
		return achievements.TryGetValue(achievementId, out GPAchievement achievement) ? achievement : null;
	}

	/// <summary>
	/// Keeps the signed-in player's best score on that board.
	/// </summary>
	public void SubmitScore(string leaderboardName, int score)
	{
		if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
		{
			dispatch(SCORE_SUBMITED, new GooglePlayResult { message = "sign-in required" });
			return;
		}
		if (!leaderBoards.ContainsKey(leaderboardName)) leaderBoards[leaderboardName] = new GPLeaderBoard();
		Dictionary<string, long> best = leaderBoards[leaderboardName].best;
		best[currentAccount] = Math.Max(score, best.GetValueOrDefault(currentAccount));
		dispatch(SCORE_SUBMITED, new GooglePlayResult { isSuccess = true, message = score + " to " + leaderboardName + ", best " + best[currentAccount] });
	}

	/// <summary>
	/// Answers with the boards kept for the run; with nobody signed in it fails.
	/// </summary>
	public void LoadLeaderBoards()
	{
		bool connected = GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED;
		dispatch(LEADERBOARD_DATA_LOADED, new GooglePlayResult { isSuccess = connected, message = connected ? leaderBoards.Count + " leaderboards loaded" : "sign-in required" });
	}

	public void ShowLeaderBoardsUI()
	{
		string boards = string.Join("; ", leaderBoards.Keys.Select(Scores));
		Debug.Log("[Google Play] leaderboards: " + (boards == "" ? "none" : boards));
	}

	public void ShowLeaderBoardById(string leaderboardId)
	{
		Debug.Log("[Google Play] leaderboard " + Scores(leaderboardId));
	}

	string Scores(string leaderboardId)
	{
		GPLeaderBoard board = GetLeaderBoard(leaderboardId);
		return leaderboardId + ": " + (board == null ? "no scores" : string.Join(", ", board.best.Select(p => p.Key.Split('@')[0] + " " + p.Value)));
	}

	public void ShowAchievementsUI()
	{
		string list = string.Join("; ", achievements.Values.Select(a => a.name + " steps " + a.currentSteps));
		Debug.Log("[Google Play] achievements: " + (list == "" ? "none" : list));
	}

	/// <summary>
	/// The player accepts every pending game request.
	/// </summary>
	public void ShowRequestsAccepDialog()
	{
		List<GPGameRequest> accepted = pendingGameRequests.ToList();
		pendingGameRequests.Clear();
		dispatch(GAME_REQUSTES_ACCEPTED, accepted);
	}

	/// <summary>
	/// What the service sends on its own (the example's push): a score submitted (BOARD SCORE), an
	/// achievement's step (ID), a score request, a gift's result (CODE), a game request (PAYLOAD),
	/// the achievements loaded, the phone's accounts or an OAuth token (TOKEN).
	/// </summary>
	public void Receive(string notification, string value)
	{
		switch (notification)
		{
		case "score":
			string[] words = value.Split(' ');
			SubmitScore(words[0], int.Parse(words[1]));
			break;
		case "achievement":
			if (!achievements.ContainsKey(value)) achievements[value] = new GPAchievement { id = value, name = value };
			achievements[value].currentSteps++;
			dispatch(ACHIEVEMENT_UPDATED, new GP_GamesResult { isSuccess = true, achievementId = value, message = "steps " + achievements[value].currentSteps });
			break;
		case "request":
			dispatch(SCORE_REQUEST_RECEIVED);
			break;
		case "gift":
			dispatch(SEND_GIFT_RESULT_RECEIVED, new GooglePlayGiftRequestResult { code = value });
			break;
		case "pending":
			pendingGameRequests.Add(new GPGameRequest { playload = value });
			dispatch(PENDING_GAME_REQUEST_DETECTED);
			break;
		case "achievements":
			dispatch(ACHIEVEMENTS_LOADED, new GooglePlayResult { isSuccess = true, message = achievements.Count + " achievements loaded" });
			break;
		case "accounts":
			ActionAvailableDeviceAccountsLoaded?.Invoke(deviceGoogleAccountList.ToList());
			break;
		case "token":
			loadedAuthToken = value;
			ActionOAuthTokenLoaded?.Invoke(value);
			break;
		default:
			throw new ArgumentException("no notification " + notification);
		}
	}
}

public enum AndroidDialogResult
{
	YES,
	NO
}

public class AndroidDialog : EventDispatcher
{
	public const string COMPLETE_ACTION = "complete_action";

	public event Action<AndroidDialogResult> OnComplete;

	public static AndroidDialog Create(string title, string message)
	{
		return Create(title, message, "Yes", "No");
	}

	public static AndroidDialog Create(string title, string message, string yes, string no)
	{
		Debug.Log("[dialog] " + title + " (" + yes + " / " + no + "): " + message.TrimEnd());
		return new GameObject("AndroidDialog").AddComponent<AndroidDialog>();
	}

	/// <summary>
	/// The player presses a button and the dialog closes.
	/// </summary>
	public void Answer(AndroidDialogResult result)
	{
		Destroy(gameObject);
		OnComplete?.Invoke(result);
		dispatch(COMPLETE_ACTION, result);
	}
}

public static class AN_PoupsProxy
{
	public static void showMessage(string title, string message)
	{
		Debug.Log("[pop-up] " + title + ": " + message);
	}
}

public static class SA_StatusBar
{
	public static string text;
}

public enum GoogleGender
{
	Male
}

public enum AndroidMonth
{
	MARCH = 3
}

public enum GADBannerSize
{
	SMART_BANNER
}

/// <summary>
/// Keeps the ad settings; no ad is fetched.
/// </summary>
public class AndroidAdMobController : SA_Singleton<AndroidAdMobController>
{
	public string bannersUnitId;
	public string interstisialsUnitId;
	public GoogleGender gender;
	public List<string> keywords = new List<string>();
	public DateTime birthday;
	public bool childDirected;

	public void Init(string bannersUnitId)
	{
		this.bannersUnitId = bannersUnitId;
	}

	public void SetInterstisialsUnitID(string interstisialsUnitId)
	{
		this.interstisialsUnitId = interstisialsUnitId;
	}

	public void SetGender(GoogleGender gender)
	{
		this.gender = gender;
	}

	public void AddKeyword(string keyword)
	{
		keywords.Add(keyword);
	}

	public void SetBirthday(int year, AndroidMonth month, int day)
	{
		birthday = new DateTime(year, (int)month, day);
	}

	public void TagForChildDirectedTreatment(bool tagForChildDirectedTreatment)
	{
		childDirected = tagForChildDirectedTreatment;
	}

	public void CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		Debug.Log("[AdMob] banner " + size + " at " + anchor + ", unit " + bannersUnitId);
	}
}
