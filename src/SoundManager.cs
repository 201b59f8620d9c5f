using System;
using UnityEngine;

/// <summary>
/// Holds the sound switch that the settings page flips; sound is on when the game starts.
/// </summary>
[Serializable]
public class SoundManager : MonoBehaviour
{
	[NonSerialized]
	public static bool soundOn = true;
}
