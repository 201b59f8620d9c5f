/*
 * Fetches and submits scores over HTTP POST as coroutines that must be started with
 * StartCoroutine. GetScores rebuilds three parallel lists, where index i of ids, names and scores
 * describes the same row, and then calls the callback with no arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSONDecode;
using UnityEngine;

[Serializable]
public class Leaderboard : MonoBehaviour
{
	public string webURL = "http://cloud.studio.example/api/proengine";

	[HideInInspector]
	public List<string> ids = new List<string>();

	[HideInInspector]
	public List<string> scores = new List<string>();

	[HideInInspector]
	public List<string> names = new List<string>();

	public virtual IEnumerator GetScores(int limit, List<string> friends, Boo.Lang.ICallable callback)
	{
		ids = new List<string>();
		scores = new List<string>();
		names = new List<string>();
		WWWForm form = new WWWForm();
		form.AddField("limit", limit);
		if (friends != null)
		{
			foreach (string friend in friends)
			{
				// Every friend id goes under the same array-style key, giving one repeated form
				// field per friend; a null list sends only the limit.
				form.AddField("fbid[]", friend);
			}
		}
		WWW w = new WWW(webURL + "/getscore", form);
		yield return w;
		// On a network error the lists stay empty, but the callback below still runs, so callers
		// need to check the list counts.
		if (w.error != null)
		{
			UnityEngine.Debug.Log("error: " + w.error);
		}
		else
		{
			IDictionary result = Json.Deserialize(w.text) as IDictionary;
			IList rows = result["data"] as IList;
			foreach (IDictionary row in rows)
			{
				ids.Add((string)row["fbid"]);
				names.Add((string)row["name"]);
				scores.Add((string)row["score"]);
			}
		}
		callback.Call(new object[0]);
	}

	public virtual IEnumerator SubmitScore(string fbid, string name, int score)
	{
		WWWForm form = new WWWForm();
		form.AddField("fbid", fbid);
		form.AddField("name", name);
		form.AddField("score", score.ToString());
		WWW w = new WWW(webURL + "/submitscore", form);
		yield return w;
		if (w.error != null)
		{
			UnityEngine.Debug.Log("error: " + w.error);
		}
	}
}
