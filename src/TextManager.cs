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
		string[] array = textFiles;
		foreach (string text in array)
		{
			LocalizeData localizeData = new LocalizeData();
			TextAsset textAsset = UnityEngine.Resources.Load("Text/" + text) as TextAsset;
			localizeData.Init(textAsset.text);
			IEnumerator enumerator = localizeData.textList.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					Text text2 = (Text)enumerator.Current;
					try
					{
						allText.Add(text2.ID, text2);
					}
					catch (Exception)
					{
						UnityEngine.Debug.Log("TextManager: Init: Duplicate key");
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
	}

	public static string GetText(string id)
	{
		string result = null;
		string text = currentLang;
		if (text == "EN")
		{
			result = allText[id].EN;
		}
		else if (text == "TH")
		{
			result = allText[id].TH;
		}
		return result;
	}
}
