using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The screen fade that every page change waits on. alphaFade is 1 when the screen is faded out
/// and 0 when it is clear.
/// </summary>
[Serializable]
public class Fade : MonoBehaviour
{
	[NonSerialized]
	public static float alphaFade;

	/// <summary>
	/// Moves alphaFade to 1 (fadeOut) or 0 by speed per second, a frame at a time, and ends there.
	/// </summary>
	public static IEnumerator FadeAnimation(float speed, bool fadeOut)
	{
		float target = fadeOut ? 1 : 0;
		while (alphaFade != target)
		{
			alphaFade = Mathf.MoveTowards(alphaFade, target, speed * Time.deltaTime);
			yield return null;
		}
	}
}
