/*
 * Loads the entries of each text resource under Text/ into one static dictionary keyed by ID and
 * returns the string for currentLang. Init must run before GetText.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TextManager : MonoBehaviour
{
	[NonSerialized]
	public static string currentLang = "EN";

	[NonSerialized]
	private static string[] textFiles = new string[1] { "dialog1" };

	[NonSerialized]
	private static Dictionary<string, Text> allText = new Dictionary<string, Text>();

	public static void Init()
	{
		foreach (string textFile in textFiles)
		{
			LocalizeData localizeData = new LocalizeData();
			TextAsset textAsset = UnityEngine.Resources.Load("Text/" + textFile) as TextAsset;
			localizeData.Init(textAsset.text);
			foreach (Text text in localizeData.textList)
			{
				try
				{
					// A repeated or null ID throws here and is only logged, so the first entry for
					// an ID wins; calling Init twice logs every ID.
					allText.Add(text.ID, text);
				}
				catch (Exception)
				{
					UnityEngine.Debug.Log("TextManager: Init: Duplicate key");
				}
			}
		}
	}

	public static string GetText(string id)
	{
		string result = null;
		// An unknown id throws KeyNotFoundException, and a language other than EN or TH returns
		// null.
		if (currentLang == "EN")
		{
			result = allText[id].EN;
		}
		else if (currentLang == "TH")
		{
			result = allText[id].TH;
		}
		return result;
	}
}
