/*
 * Plays the given clip on the given source, but only when SoundManager.soundOn is set.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SoundController : MonoBehaviour
{
	public static void PlaySound(AudioClip _clip, AudioSource _source){
		if(SoundManager.soundOn){
			_source.clip=_clip;
			_source.Play();
		}
	}
}
