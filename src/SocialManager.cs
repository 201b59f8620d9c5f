/*
 * Drives the Facebook Android plugin: login with read and then publish permissions, loading the
 * player and friend list into shared static fields, wall posts, and share and request dialogs. The
 * plugin reports through events, so each flow stores its callbacks in fields of the single
 * persistent instance and subscribes handlers before starting, and each handler unsubscribes
 * itself when it runs. The posting methods share the message and iconURL fields, which are set
 * just before PostToWall or the dialog reads them. IsReadyToPost allows posting only with network
 * access and the FacebookConnected preference, which a completed publish authorization stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

[Serializable]
public class SocialManager : MonoBehaviour
{
	[NonSerialized]
	[HideInInspector]
	public static string meId;

	[NonSerialized]
	[HideInInspector]
	public static string meName;

	[NonSerialized]
	[HideInInspector]
	public static ArrayList friendIds;

	[NonSerialized]
	[HideInInspector]
	public static ArrayList friendNames;

	[NonSerialized]
	[HideInInspector]
	public static bool meAndFriendReady;

	private string[] READ_PERMISSION = new string[1] { "email" };

	private string[] WRITE_PERMISSION = new string[1] { "publish_actions" };

	private string LINK = "https://brand.example/page";

	private string LINKNAME = "Mivolix Projector Match your style";

	private string CAPTION = "Let's play Mivolix Projector";

	private string message;

	private string iconURL;

	private Boo.Lang.ICallable callBackSucceeded;

	private Boo.Lang.ICallable callBackFailed;

	private Boo.Lang.ICallable purchaseSucceeded;

	private Boo.Lang.ICallable purchaseFailed;

	private Boo.Lang.ICallable meAndFriendCallback;

	private Boo.Lang.ICallable requestCallback;

	private string screenshotFilename = "capture.png";

	[NonSerialized]
	private static SocialManager instance;

	private void Awake()
	{
		// As in SocialHelper, only the first instance survives, so the plugin is initialized once.
		if (instance != null)
		{
			enabled = false;
			return;
		}
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		instance = this;
		FacebookAndroid.init(true);
		friendIds = new ArrayList();
		friendNames = new ArrayList();
	}

	public static bool Connect(Boo.Lang.ICallable succeeded, Boo.Lang.ICallable failed)
	{
		// Returns true whenever the device is online: either the session was already valid and
		// succeeded ran before this returns, or a login was started. A false result means neither
		// callback will be called.
		if (UnityEngine.Application.internetReachability != NetworkReachability.NotReachable)
		{
			if (FacebookAndroid.isSessionValid())
			{
				succeeded.Call(new object[0]);
			}
			else
			{
				instance.callBackSucceeded = succeeded;
				instance.callBackFailed = failed;
				// These handlers are removed again in LoggedInSucceeded or LoggedInFailed,
				// whichever fires first.
				FacebookManager.sessionOpenedEvent += instance.LoggedInSucceeded;
				FacebookManager.loginFailedEvent += instance.LoggedInFailed;
				FacebookAndroid.loginWithReadPermissions(instance.READ_PERMISSION);
			}
			return true;
		}
		return false;
	}

	public static void GetMeAndFriends(Boo.Lang.ICallable callback)
	{
		instance.GetMe();
		// The callback is stored for FriendsHandler, which runs only after MeHandler has finished
		// and requested the friends.
		instance.meAndFriendCallback = callback;
	}

	public static void PostStartGame()
	{
		// The HavePlayedOnce preference makes this post happen at most once per device, and only
		// when posting is possible.
		if (instance.IsReadyToPost() && !PlayerPrefs.HasKey("HavePlayedOnce"))
		{
			instance.message = "I have started playing Country Life on iOS/Android. Why don't you come and join us!";
			instance.iconURL = "http://www.countrylife.example/download/icon-256.jpg";
			instance.PostToWall();
			PlayerPrefs.SetInt("HavePlayedOnce", 1);
		}
	}

	public static bool PostAchievement(int achievementID)
	{
		if (!instance.IsReadyToPost())
		{
			return false;
		}
		string achievementName = null;
		string iconName = null;
		// Only achievement 1 maps to a name and icon.
		switch (achievementID)
		{
		case 1:
			achievementName = "Master of Corn";
			iconName = "corn";
			break;
		}
		instance.message = "I have completed " + achievementName + " achievement. Come and see could you achieve this as well!";
		instance.iconURL = "http://www.countrylife.example/download/icon-" + iconName + ".jpg";
		instance.PostToWall();
		return true;
	}

	public static bool ShowShareDialog(int score)
	{
		if (!instance.IsReadyToPost())
		{
			return false;
		}
		instance.message = "I just got " + score + " score in Mivolix Projector Match your style. Let's Play and Win the prizes!";
		instance.iconURL = "http://www.studio.example/app/projector/images/icon.jpg";
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("link", instance.LINK);
		dictionary.Add("name", instance.LINKNAME);
		dictionary.Add("picture", instance.iconURL);
		dictionary.Add("caption", instance.CAPTION);
		dictionary.Add("description", instance.message);
		FacebookAndroid.showDialog("feed", dictionary);
		return true;
	}

	public static bool SendRequest(string receiverId, string message, Boo.Lang.ICallable callback)
	{
		if (!instance.IsReadyToPost())
		{
			return false;
		}
		instance.requestCallback = callback;
		// RequestHandler removes itself on the first completed dialog, so each call adds one
		// subscription that is used once.
		FacebookManager.dialogCompletedWithUrlEvent += instance.RequestHandler;
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("message", message);
		dictionary.Add("to", receiverId);
		FacebookAndroid.showDialog("apprequests", dictionary);
		return true;
	}

	public static void PurchaseItem(string itemId, Boo.Lang.ICallable succeededCallback, Boo.Lang.ICallable failedCallback)
	{
	}

	private void PostToWall()
	{
		// Reads the message and iconURL that the caller set just before; CompleteHandler only logs
		// the outcome.
		Facebook.instance.postMessageWithLinkAndLinkToImage(message, LINK, LINKNAME, iconURL, CAPTION, CompleteHandler);
	}

	private void GetMe()
	{
		Facebook.instance.graphRequest("me", HTTPVerb.GET, null, MeHandler);
	}

	private void MeHandler(string error, object data)
	{
		UnityEngine.Debug.Log("MeHandler:error = " + error);
		// Reading goes on after the error is logged, so data must be a dictionary holding id and
		// name keys.
		Dictionary<string, object> dictionary = (Dictionary<string, object>)data;
		meId = (string)dictionary["id"];
		meName = (string)dictionary["name"];
		UnityEngine.Debug.Log("MeHandler:id = " + meId);
		UnityEngine.Debug.Log("MeHandler:name = " + meName);
		GetFriends();
	}

	private void GetFriends()
	{
		Facebook.instance.getFriends(FriendsHandler);
	}

	private void FriendsHandler(string error, object data)
	{
		friendIds.Clear();
		friendNames.Clear();
		// The friends data is turned back into text and parsed as JSON, and its data array fills
		// ids and names in matching order.
		IDictionary response = MiniJSONDecode.Json.Deserialize(data.ToString()) as IDictionary;
		IList list = response["data"] as IList;
		foreach (IDictionary friend in list)
		{
			friendIds.Add(friend["id"]);
			friendNames.Add(friend["name"]);
		}
		DataManager.fbId = meId;
		// The callback runs before meAndFriendReady is set, so code inside it still sees the
		// flag's previous value.
		meAndFriendCallback.Call(new object[0]);
		meAndFriendReady = true;
	}

	private void RequestHandler(string data)
	{
		// Unsubscribing first keeps a later dialog from calling this request's callback again; the
		// callback receives the URL string the dialog completed with.
		FacebookManager.dialogCompletedWithUrlEvent -= RequestHandler;
		requestCallback.Call(new object[1] { data });
	}

	private void PurchaseHandler(string data)
	{
	}

	private void LoggedInSucceeded()
	{
		// After the read login succeeds, publish permission is requested, and its handlers decide
		// which stored callback runs.
		FacebookManager.reauthorizationSucceededEvent += ReAuthorizeationSucceeded;
		FacebookManager.reauthorizationFailedEvent += ReAuthorizeationFailed;
		FacebookManager.sessionOpenedEvent -= LoggedInSucceeded;
		FacebookManager.loginFailedEvent -= LoggedInFailed;
		FacebookAndroid.reauthorizeWithPublishPermissions(WRITE_PERMISSION, FacebookSessionDefaultAudience.Everyone);
	}

	private void LoggedInFailed(P31Error error)
	{
		FacebookManager.sessionOpenedEvent -= LoggedInSucceeded;
		FacebookManager.loginFailedEvent -= LoggedInFailed;
		// The failed callback receives the plugin error as its single argument.
		callBackFailed.Call(new object[1] { error });
	}

	private void ReAuthorizeationSucceeded()
	{
		FacebookManager.reauthorizationSucceededEvent -= ReAuthorizeationSucceeded;
		FacebookManager.reauthorizationFailedEvent -= ReAuthorizeationFailed;
		// IsReadyToPost checks this preference, so after one full authorization posting stays
		// enabled across launches.
		PlayerPrefs.SetInt("FacebookConnected", 1);
		callBackSucceeded.Call(new object[0]);
	}

	private void ReAuthorizeationFailed(P31Error error)
	{
		FacebookManager.reauthorizationSucceededEvent -= ReAuthorizeationSucceeded;
		FacebookManager.reauthorizationFailedEvent -= ReAuthorizeationFailed;
		callBackFailed.Call(new object[1] { error });
	}

	private void CompleteHandler(string error, object result)
	{
		if (error != null)
		{
			UnityEngine.Debug.LogError(error);
		}
		else
		{
			Utils.logObject(result);
		}
	}

	private bool IsReadyToPost()
	{
		bool result = UnityEngine.Application.internetReachability != NetworkReachability.NotReachable;
		if (result)
		{
			result = PlayerPrefs.HasKey("FacebookConnected");
		}
		return result;
	}
}
