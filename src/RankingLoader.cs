/*
 * Runs paged lists of friends to invite and of friend and world rankings on a fixed pool of UI
 * slots, and shows the countdown to the next energy point. Each Change coroutine moves the page
 * index for its list, hides slots, and then runs the matching LoadPage coroutine. That coroutine
 * fills slots from the SocialHelper lists and then calls a picture method, which matches entry ids
 * against pictures cached in LoadData. Start must run first, because later methods read loadData
 * or panelController. loadPage stays true while a page change runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RankingLoader : MonoBehaviour
{
    /// <summary>
    /// Current invite page and its upper bound; ChangePageInvite never moves currentIndex above
    /// maxIndex or below zero.
    /// </summary>
    public int currentIndex;
	public int maxIndex;
	public int rankingCurrentIndex;
	public int rankingMaxIndex;
	
	public int worldRankingCurrentIndex;
	public int worldRankingMaxIndex;

	/// <summary>
	/// Entry a goes to slot a % profilePerPage, so with 10 per page, page 2 maps entries 20–29 onto
	/// slots 0–9; ListProfile and RankProfile need at least this many slots.
	/// </summary>
	public int profilePerPage=10;
	
	public List<InviteProfile> ListProfile=new List<InviteProfile>();
	public List<InviteProfile> RankProfile=new List<InviteProfile>();
	
	/// <summary>
	/// Set at the start of a page-change coroutine and cleared once its load coroutine has
	/// finished.
	/// </summary>
	public bool loadPage;
	
	public Texture2D facebookBlank;
	
	public UIDraggablePanel inviteDragablePanel;
	public UIDraggablePanel rankDragablePanel;
	
	public GameObject panelControllerObject;
	private PanelController panelController;
	
	
	private LoadData loadData;
	
	public UILabel timeLable;
	
	public virtual void Start ()
	{
		// Finds the scene object named LoadData; Update and the picture methods read it, so it
		// must exist when Start runs.
		loadData=GameObject.Find("LoadData").GetComponent(typeof(LoadData)) as LoadData;
		panelController=panelControllerObject.GetComponent(typeof(PanelController)) as PanelController;
	}
	
	public virtual void Update ()
	{
		// The countdown shows only while energy is below 5; with 125 seconds left, minutes is 2
		// and seconds is 5, giving "+In : 2:05".
		if(loadData.playerEnegy<5)
		{
		int minutes=Mathf.FloorToInt((loadData.timeToAddEnegy-loadData.countTimeOnUpdate)/60f);
		int seconds=(int)((loadData.timeToAddEnegy-loadData.countTimeOnUpdate)%60f);
		
		timeLable.enabled=true;
		timeLable.text="+In : "+minutes.ToString("F0")+":"+seconds.ToString("D2");
		}
		else
		{
		timeLable.enabled=false;
		}
	}
	
	/// <summary>
	/// next picks the move: 0 goes forward, 1 goes back and -1 returns to the first page; any other
	/// value keeps the page and just reloads it.
	/// </summary>
	public virtual IEnumerator ChangePageInvite (int next){
		loadPage=true;
		// Returns the scroll panel to its reset position so the new page opens at its start.
		inviteDragablePanel.SetDragAmount(inviteDragablePanel.relativePositionOnReset.x, inviteDragablePanel.relativePositionOnReset.y,false);
		if (next == 0){
			if (currentIndex < maxIndex){
				currentIndex++;
			}
		}
		else if (next == 1){
			if (currentIndex >0){
				currentIndex--;
			}
		}else if(next==-1){
			currentIndex=0;
		}
		
		// Hides every slot first, so on the last page the slots past the end of the list stay
		// hidden.
		for (var i = 0 ;i < ListProfile.Count;i++){
			ListProfile[i].ProfileObject.gameObject.SetActiveRecursively(false);
		}
		
		yield return StartCoroutine(LoadPageInvite());
		loadPage=false;
	}
	
	public virtual IEnumerator LoadPageInvite (){
		
		for (var a = currentIndex*profilePerPage ;a < currentIndex*profilePerPage+profilePerPage;a++){
			if(a<SocialHelper.invite.Count){
			string name=SocialHelper.invite[a].firstName+" "+SocialHelper.invite[a].lastName;
			// Names longer than 15 characters are cut to 14 and end with "...", so a 20-character
			// name becomes 17 characters.
			if(name.Length>15)
			{
				name=name.Substring(0,14);
				name=name+"...";
				
			}
			
			(ListProfile[a% profilePerPage].ProfileTextObject.GetComponent(typeof(UILabel)) as UILabel).text=name;
			ListProfile[a% profilePerPage].ProfileObject.SetActiveRecursively(true);
			}
		}
		
		// Pictures are set after the labels, from textures LoadData already holds; an entry with
		// no cached picture keeps whatever material its slot had.
		LoadPicInvite();
		
		yield return null;
	}
	
	public virtual IEnumerator ChangePageRanking (int next){
		loadPage=true;
		
		if(rankDragablePanel.mTrans!=null)
		{
			rankDragablePanel.UpdateScrollbars(true);
			rankDragablePanel.ResetPosition();
		}
		// Integer division happens before CeilToInt, so 25 friends at 10 per page gives 2 and
		// pages 0 to 2 can be reached.
		rankingMaxIndex=Mathf.CeilToInt(SocialHelper.topFriend.Count/profilePerPage);
		worldRankingMaxIndex=Mathf.CeilToInt(SocialHelper.topWorld.Count/profilePerPage);
		for (var i = 0 ;i < ListProfile.Count;i++){
			RankProfile[i].ProfileObject.gameObject.SetActiveRecursively(false);
		}
		// Reads the active tab from the PanelController on this GameObject; only that tab's index
		// moves and only its list reloads.
		if((gameObject.GetComponent(typeof(PanelController)) as PanelController).nowScorePage==PanelController.ScorePage.Friend){
			if (next == 0){
				// Once there are 9 or more pages, moving forward stops at index 9, so at most ten
				// pages (100 entries at 10 per page) can be shown.
				if (rankingMaxIndex >= 9){
					if(rankingCurrentIndex < 9){
						rankingCurrentIndex++;
					}
			    } else {
					if(rankingCurrentIndex < rankingMaxIndex){
						rankingCurrentIndex++;
					}
				}
			}
			else if (next == 1){
				if (rankingCurrentIndex >0){
					rankingCurrentIndex--;
				}
			}else if(next==-1){
				rankingCurrentIndex=0;
			}
			else if(next == 2){
				rankingCurrentIndex=rankingCurrentIndex+0;
			}
			yield return StartCoroutine(LoadPageFriendRanking());
		} else if((gameObject.GetComponent(typeof(PanelController)) as PanelController).nowScorePage == PanelController.ScorePage.World) {
			if (next == 0){
				if (worldRankingMaxIndex >= 9){
					if(worldRankingCurrentIndex < 9){
						worldRankingCurrentIndex++;
					}
			    } else {
					if(worldRankingCurrentIndex < worldRankingMaxIndex){
						worldRankingCurrentIndex++;
					}
				}
			}
			else if (next == 1){
				if (worldRankingCurrentIndex > 0){
					worldRankingCurrentIndex--;
				}
			}else if(next == -1){
				worldRankingCurrentIndex = 0;
			}
			
			else if(next == 2){
				worldRankingCurrentIndex = worldRankingCurrentIndex + 0;
			}
			yield return StartCoroutine(LoadPageWorldRanking());
		}
		
		loadPage=false;
	}
	
	public virtual IEnumerator LoadPageFriendRanking (){
		for (var a = rankingCurrentIndex*profilePerPage ;a < rankingCurrentIndex*profilePerPage+profilePerPage;a++){
			if(a<(SocialHelper.topFriend.Count)){
			string name = SocialHelper.topFriend[a].firstName+" "+SocialHelper.topFriend[a].lastName;			
			string score = SocialHelper.topFriend[a].score.ToString();
			
			if(name.Length>15)
			{
				name=name.Substring(0,14);
				name=name+"...";
				
			}
			(RankProfile[a% profilePerPage].ProfileTextObject.GetComponent(typeof(UILabel)) as UILabel).text=name;
			(RankProfile[a% profilePerPage].ProfileRankObject.GetComponent(typeof(UILabel)) as UILabel).text=(a+1).ToString();
			(RankProfile[a% profilePerPage].ProfileScore.GetComponent(typeof(UILabel)) as UILabel).text = score;
			RankProfile[a% profilePerPage].ProfileObject.SetActiveRecursively(true);
			if(RankProfile[a% profilePerPage].ProfilePicRankObject!=null){
				// On the first page the top three entries show the picture badge in place of the
				// numeric rank; slots with no badge object keep their rank label as it was.
				if(rankingCurrentIndex==0&&a<3){
					RankProfile[a% profilePerPage].ProfilePicRankObject.active=true;
					RankProfile[a% profilePerPage].ProfileRankObject.active=false;
				}else{
					RankProfile[a% profilePerPage].ProfileRankObject.active=true;
					RankProfile[a% profilePerPage].ProfilePicRankObject.active=false;
				}
			}
		}
		}
		
		LoadPicRanking();
		
		yield return null;
	}
	
	public virtual IEnumerator LoadPageWorldRanking (){
		
		// Hides the first ten rank slots before filling them, so no entries from the previous page
		// remain.
		for (var i=0;i<10;i++){
			RankProfile[i].ProfileObject.SetActiveRecursively(false);
		}
		
		for (var a = worldRankingCurrentIndex*profilePerPage ;a < worldRankingCurrentIndex*profilePerPage+profilePerPage;a++){
			if(a<(SocialHelper.topWorld.Count)){
			string name = SocialHelper.topWorld[a].firstName+" "+SocialHelper.topWorld[a].lastName;			
			string score = SocialHelper.topWorld[a].score.ToString();
			
			if(name.Length>15)
			{
				name=name.Substring(0,14);
				name=name+"...";
				
			}
			(RankProfile[a% profilePerPage].ProfileTextObject.GetComponent(typeof(UILabel)) as UILabel).text=name;
			(RankProfile[a% profilePerPage].ProfileRankObject.GetComponent(typeof(UILabel)) as UILabel).text=(a+1).ToString();
			(RankProfile[a% profilePerPage].ProfileScore.GetComponent(typeof(UILabel)) as UILabel).text = score;
			RankProfile[a% profilePerPage].ProfileObject.SetActiveRecursively(true);
			if(RankProfile[a% profilePerPage].ProfilePicRankObject!=null){
				if(worldRankingCurrentIndex==0&&a<3){
					RankProfile[a% profilePerPage].ProfilePicRankObject.active=true;
					RankProfile[a% profilePerPage].ProfileRankObject.active=false;
				}else{
					RankProfile[a% profilePerPage].ProfileRankObject.active=true;
					RankProfile[a% profilePerPage].ProfilePicRankObject.active=false;
				}
			}
		}
		}
		
		LoadWorldRankingPic();
		
		yield return null;
	}
	
	public virtual void LoadPicRanking (){
		for (var a = rankingCurrentIndex*profilePerPage ;a < rankingCurrentIndex*profilePerPage+profilePerPage;a++){
			if(a<(SocialHelper.topFriend.Count)){
			// Looks up each entry id in LoadData's id list; profilePictureId and profilePicture
			// are read as parallel lists that share an index.
			for(var i=0;i<loadData.profilePictureId.Count;i++){
				
				if(object.Equals(SocialHelper.topFriend[a].id, loadData.profilePictureId[i])){
					// Each match builds a new Material on the Unlit/Transparent Colored shader
					// that carries the cached texture.
					Material profilePic=new Material(Shader.Find("Unlit/Transparent Colored"));
					profilePic.mainTexture=loadData.profilePicture[i] as Texture;
					// Applies the picture only while the Friend tab is showing, so friend pictures
					// are never put on slots while the World tab is open.
					if(panelController.nowScorePage==PanelController.ScorePage.Friend)
						(RankProfile[a% profilePerPage].ProfilePicObject.GetComponent(typeof(UITexture))as UITexture).material=profilePic;
				}
			}
		}
		}
	}
	
	public virtual void LoadWorldRankingPic (){
		for (var a = worldRankingCurrentIndex*profilePerPage ;a < worldRankingCurrentIndex*profilePerPage+profilePerPage;a++){
			if(a<(SocialHelper.topWorld.Count)){
			// Works like LoadPicRanking but uses LoadData's separate rank-picture lists and
			// applies only on the World tab.
			for(var i=0;i<loadData.profileRankPictureId.Count;i++){
				
				if(object.Equals(SocialHelper.topWorld[a].id, loadData.profileRankPictureId[i])){
					Material profilePic=new Material(Shader.Find("Unlit/Transparent Colored"));
					profilePic.mainTexture=loadData.profileRankPicture[i] as Texture;if(panelController.nowScorePage==PanelController.ScorePage.World)
						(RankProfile[a% profilePerPage].ProfilePicObject.GetComponent(typeof(UITexture))as UITexture).material=profilePic;
				}
			}
		}
		}
	}
	
	public virtual void LoadPicInvite (){
		for (var a = currentIndex*profilePerPage ;a < currentIndex*profilePerPage+profilePerPage;a++){
			if(a<(SocialHelper.invite.Count)){
			for(var i=0;i<loadData.profilePictureId.Count;i++){
				
				// Invite pictures are applied without a tab check and go to the ListProfile slots,
				// not the ranking slots.
				if(object.Equals(SocialHelper.invite[a].id, loadData.profilePictureId[i])){
					Material profilePic=new Material(Shader.Find("Unlit/Transparent Colored"));
					profilePic.mainTexture=loadData.profilePicture[i] as Texture;
						(ListProfile[a% profilePerPage].ProfilePicObject.GetComponent(typeof(UITexture))as UITexture).material=profilePic;
				}
			}
		}
		}
	}
}
