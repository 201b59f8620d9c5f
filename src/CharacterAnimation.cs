/*
 * Plays named clips on the SpriteAnimator attached to the same object, and falls back to the idle
 * clip on start, on re-enable and on restart. The item reactions (true, false and not-got) go
 * through the PlayAnimation coroutine. It polls the animator each frame and restarts the clip
 * whenever the animator reports it is not playing. On the third start it switches to idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CharacterAnimation : MonoBehaviour
{
	
	public string idleAnimationName;
	public string getTrueItemAnimationName;
	public string getFalseItemAnimationName;
	public string notGetItemAnimationName;
	public string projectorFallInHalfAnimationName;
	public string timeOutAnimationName;
	public string endGameAnimationName;

	private SpriteAnimator anim;
	
	// Use this for initialization
	void Start () {
		anim = gameObject.GetComponent<SpriteAnimator>();

		IdleAnim();
		
	}
	
	void OnEnable(){
		
		// On the first enable, OnEnable runs before Start, so anim is still null and the reset is
		// skipped. Start then plays idle itself.
		if(anim != null){
			
			anim.bPlaying = false ;
			anim.bPaused = false ;
			anim.bChangingFrame = false ;
			
			IdleAnim();
			
		}
		
	}
	
	public void Restart(){
		IdleAnim();
	}
	
	public void OnStartAnim(){
		IdleAnim();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void IdleAnim(){
        
        if(anim != null)
			anim.Play(idleAnimationName);
		
	}
	
	public void GetMeAnim(){
        
        anim.Play(projectorFallInHalfAnimationName);
        
        
	}
	
	public void TimeoutAnim(){
		
		anim.Play(timeOutAnimationName);
	}
	
	public void GetTrueAnim(){
		
		StartCoroutine(PlayAnimation(getTrueItemAnimationName));
		
	}
	
	public void GetFalseAnim(){
		
		StartCoroutine(PlayAnimation(getFalseItemAnimationName));
		
	}
	
	public void NotGetAnim(){
		
		StartCoroutine(PlayAnimation(notGetItemAnimationName));
	}
	
	public void EndGameAnim(){
		anim.Stop();
		anim.Play(endGameAnimationName);
	}
	
	/// <summary>
	/// The first Stop makes the first frame see a stopped animator, which starts the clip (count
	/// 1). Each time the clip finishes, it is restarted (counts 2 and 3). IdleAnim is called in the
	/// same frame as the third start.
	/// </summary>
	public IEnumerator PlayAnimation(string animName)
	{
		anim.Stop();		
		bool play = true;
		int count = 0;
		while (play)
		{
			if (!anim.GetAnimationIsPlaying())
			{
				anim.Stop();
				
				anim.Play(animName);
				count++;
			}
			
			if(count == 3)
			{
				play = false;
				IdleAnim();
			}

			yield return null;
		}

	}
	
}
