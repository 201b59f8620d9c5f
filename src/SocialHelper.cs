/*
 * Exposes social login and the game server's gift, invite and leaderboard calls as static methods
 * that all work through one persistent instance set in Awake, so Awake must run before any of
 * them. Login runs a chain: Connect, then LoginSucceededHandler, GetMeAndFriends,
 * GetMeAndFriendHandler and SubmitUser, which finally calls the login callback with true. A
 * refused or failed connection calls it with false instead. The Get methods clear and refill one
 * of the shared static lists and then call their callback with no arguments. SendGift, AcceptGift
 * and SendInvite report through SubmitRequest's two-value result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSONDecode;
using UnityEngine;

[Serializable]
public class SocialHelper : MonoBehaviour
{
	[NonSerialized]
	[HideInInspector]
	public static List<UserInfo> topWorld;

	[NonSerialized]
	[HideInInspector]
	public static List<UserInfo> topFriend;

	[NonSerialized]
	[HideInInspector]
	public static List<UserInfo> invite;

	[NonSerialized]
	[HideInInspector]
	public static List<RequestInfo> gift;

	private Boo.Lang.ICallable loginCallback;

	private Boo.Lang.ICallable getMeAndFriendCallback;

	private Boo.Lang.ICallable getGiftCallback;

	[NonSerialized]
	private static SocialHelper instance;

	private void Awake()
	{
		// Only the first instance becomes the shared one; later copies disable themselves, so a
		// second scene object does not reset the static lists.
		if (instance != null)
		{
			enabled = false;
			return;
		}
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		instance = this;
		topWorld = new List<UserInfo>();
		topFriend = new List<UserInfo>();
		invite = new List<UserInfo>();
		gift = new List<RequestInfo>();
	}

	public static void Login(Boo.Lang.ICallable callback)
	{
		instance.loginCallback = callback;
		// Connect returns false only when there is no network, and then no handler will ever fire,
		// so the callback is answered here with false.
		if (!SocialManager.Connect(new CallableAction(instance.LoginSucceededHandler), new CallableAction(instance.LoginFailedHandler)))
		{
			instance.loginCallback.Call(new object[1] { false });
		}
	}

	public static void GetGift(Boo.Lang.ICallable callback)
	{
		instance.StartCoroutine(instance.GetRequest("/gift/get", gift, callback));
	}

	public static void SendGift(Boo.Lang.ICallable callback, string receiver)
	{
		instance.StartCoroutine(instance.SubmitRequest("/gift/send", callback, receiver));
	}

	public static void AcceptGift(Boo.Lang.ICallable callback, string giftId)
	{
		instance.StartCoroutine(instance.SubmitRequest("/gift/accept", callback, giftId));
	}

	public static void GetInvite(Boo.Lang.ICallable callback)
	{
		instance.StartCoroutine(instance.GetUser("/invite/get", invite, callback, 0, true));
	}

	public static void SendInvite(Boo.Lang.ICallable callback, string receiver)
	{
		instance.StartCoroutine(instance.SubmitRequest("/invite/send", callback, receiver));
	}

	public static void GetTopWorld(Boo.Lang.ICallable callback, int limit)
	{
		instance.StartCoroutine(instance.GetUser("/leaderboard/get", topWorld, callback, limit, false));
	}

	public static void GetTopFriend(Boo.Lang.ICallable callback, int limit)
	{
		instance.StartCoroutine(instance.GetUser("/leaderboard/get", topFriend, callback, limit, true));
	}

	private IEnumerator GetRequest(string api, List<RequestInfo> requestList, Boo.Lang.ICallable callback)
	{
		// The list is cleared before the request is sent, so readers see it empty while the
		// request is pending.
		requestList.Clear();
		WWWForm form = new WWWForm();
		form.AddField("app_key", DataManager.app.appKey);
		form.AddField("app_secret", DataManager.app.appSecret);
		form.AddField("fbid", SocialManager.meId);
		string url = DataManager.app.serverURL + api;
		WWW www = new WWW(url, form);
		yield return www;
		// A failed request or an answer that is not JSON gives an empty list, so the callback still runs.
		IDictionary response = Json.Deserialize(www.text) as IDictionary ?? new Hashtable();
		IList data = response["data"] as IList ?? new ArrayList();
		foreach (IDictionary row in data)
		{
			RequestInfo request = new RequestInfo();
			// The as casts leave a field null when the value is missing or is not a string.
			request.id = row["id"] as string;
			request.sender = row["sender"] as string;
			requestList.Add(request);
		}
		callback.Call(new object[0]);
	}

	private IEnumerator GetUser(string api, List<UserInfo> userList, Boo.Lang.ICallable callback, int limit, bool friendFilter)
	{
		userList.Clear();
		WWWForm form = new WWWForm();
		form.AddField("app_key", DataManager.app.appKey);
		form.AddField("app_secret", DataManager.app.appSecret);
		form.AddField("fbid", SocialManager.meId);
		form.AddField("limit", limit);
		// For friend lists the player's own id is sent along with the friend ids, so the filter
		// also covers the player.
		if (friendFilter)
		{
			foreach (string friendId in SocialManager.friendIds)
			{
				form.AddField("friends[]", friendId);
			}
			form.AddField("friends[]", SocialManager.meId);
		}
		string url = DataManager.app.serverURL + api;
		WWW www = new WWW(url, form);
		yield return www;
		IDictionary response = Json.Deserialize(www.text) as IDictionary ?? new Hashtable();
		IList data = response["data"] as IList ?? new ArrayList();
		foreach (IDictionary row in data)
		{
			UserInfo user = new UserInfo();
			user.id = row["id"] as string;
			// When a row has no id key, the id is taken from uid instead; for example, a row
			// holding only uid still gets that uid value as its id.
			if (row["id"] == null)
			{
				user.id = row["uid"] as string;
			}
			user.firstName = row["first_name"] as string;
			user.lastName = row["last_name"] as string;
			user.score = row["amount"] as string;
			userList.Add(user);
		}
		callback.Call(new object[0]);
	}

	private void GetMeAndFriendHandler()
	{
		StartCoroutine(SubmitUser());
	}

	private IEnumerator SubmitUser()
	{
		WWWForm form = new WWWForm();
		form.AddField("app_key", DataManager.app.appKey);
		form.AddField("app_secret", DataManager.app.appSecret);
		form.AddField("fbid", SocialManager.meId);
		string url = DataManager.app.serverURL + "/user/add";
		WWW www = new WWW(url, form);
		yield return www;
		// The login callback gets true once the server request finishes, whatever that request's
		// result.
		loginCallback.Call(new object[1] { true });
	}

	private IEnumerator SubmitRequest(string api, Boo.Lang.ICallable callback, string id)
	{
		WWWForm form = new WWWForm();
		form.AddField("app_key", DataManager.app.appKey);
		form.AddField("app_secret", DataManager.app.appSecret);
		form.AddField("sender", SocialManager.meId);
		form.AddField("receiver", id);
		// The single id argument is sent both as receiver and as id, so the same method serves
		// sending to a user and accepting a gift by its id.
		form.AddField("id", id);
		string url = DataManager.app.serverURL + api;
		WWW www = new WWW(url, form);
		yield return www;
		// A failed request or an answer that is not JSON has no status, so it is reported as a failure.
		IDictionary response = Json.Deserialize(www.text) as IDictionary ?? new Hashtable();
		string status = (string)response["status"];
		string data = (string)response["data"];
		// The callback always gets two values: (true, 0) for succeeded, (false, n) for waiting,
		// where n is the data string parsed as an integer (data "30" gives (false, 30)), and
		// (false, 0) otherwise.
		if (status == "succeeded")
		{
			callback.Call(new object[2] { true, 0 });
		}
		else if (status == "waiting")
		{
			callback.Call(new object[2] { false, int.Parse(data) });
		}
		else
		{
			callback.Call(new object[2] { false, 0 });
		}
	}

	private void LoginSucceededHandler()
	{
		// A successful login goes on to load the player and the friends; GetMeAndFriendHandler
		// then registers the player with the server.
		SocialManager.GetMeAndFriends(new CallableAction(GetMeAndFriendHandler));
	}

	private void LoginFailedHandler()
	{
		loginCallback.Call(new object[1] { false });
	}
}
