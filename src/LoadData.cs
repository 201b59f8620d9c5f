/*
 * Keeps a persistent object that tracks the player's energy, refilling one unit every
 * timeToAddEnegy seconds up to 5, and saves energy with a server timestamp into the profile. After
 * login, Update waits for the profile to load and then chains social callbacks: top friends, then
 * top world, then invites, then StartGame. StartGame loads profile and ranking pictures, which
 * come from cached PNG files or from the Facebook Graph picture URL. It also checks a server bonus
 * flag and adds the time since the last saved timestamp to the refill counter before loading scene
 * 1. The coroutines fill the shared energy fields and picture lists as their requests finish.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using System.IO;

[Serializable]
public class LoadData : MonoBehaviour
{
	public int playerEnegy = 5;
	public int topFriendLimit = 30;
	public int topWorldLimit = 30;
	public string targetResetPanelName;
	public float timeToAddEnegy = 60.0F;
	public float differentTimeStart;
	/// <summary>
	/// Seconds counted toward the next energy unit; GetTime adds the time away to it.
	/// </summary>
	public float countTimeOnUpdate;
	private int newTime;
	/// <summary>
	/// Parallel to profilePictureId: slot i holds the texture for id i, and slot 0 is the player's
	/// own id.
	/// </summary>
	public ArrayList profilePicture = new ArrayList();
	public List<String> profilePictureId = new List<String>();
	public ArrayList profileRankPicture = new ArrayList();
	public List<String> profileRankPictureId = new List<String>();
	
	public Texture2D facebookBlank;
	public bool playerGetBonus = false;
	/// <summary>
	/// Set by LoginSucceeded and cleared in Update, so the friend fetch starts once per login, and
	/// only after DataManager reports the profile loaded.
	/// </summary>
	private bool loginSucceed = false;
	
	public virtual void Awake()
	{
		// Keeps the energy counter and picture lists alive across the LoadLevel(1) call in
		// GetTime.
		DontDestroyOnLoad(gameObject);
	}
	
	public virtual void Update()
	{
		//	เช็คพลังชีวิต
		if (playerEnegy < 5)
		{
			countTimeOnUpdate += Time.deltaTime;
			// At most one unit is added per frame, so a large backlog drains over several frames:
			// with a 60 second interval and 150 counted, frame one leaves 90 and adds 1, frame two
			// leaves 30 and adds 1.
			if (!(countTimeOnUpdate < timeToAddEnegy))
			{
				countTimeOnUpdate -= timeToAddEnegy;
				IncreaseEnegy();
			}
		}
		else
		{
			// At full energy no partial time is kept, so after a decrease the next unit takes a
			// full interval.
			countTimeOnUpdate = 0;
		}
		
		//	หลังจากล็อกอินเสร็จ ให้ดึงเพื่อนที่เล่นเกม
		if(loginSucceed && DataManager.loadProfileSucceed){
			loginSucceed = false;
			SocialHelper.GetTopFriend(new CallableAction(GetTopFriendSucceeded), topFriendLimit);
		}
	}
	
	//	บันทึกพลังชีวิต ลงเซิร์ฟเวอร์
	public virtual System.Collections.IEnumerator SubmitData()
	{

		string url = DataManager.app.serverURL + "/util/timestamp";
		
		WWW www = new WWW(url);
		yield return www;
		
		IDictionary result = MiniJSONDecode.Json.Deserialize(www.text) as IDictionary;
		// Without the server's time the saved one is kept, so no time away is counted.
		newTime = result != null ? RuntimeServices.UnboxInt32(result["data"]) : DataManager.player.lastTime;
		
		DataManager.player.lastTime = newTime;
		DataManager.player.enegy = playerEnegy;
		
		SaveData();
	}
	
	//	เพิ่มพลังชีวิต 1 หน่วย
	private void IncreaseEnegy()
	{
		playerEnegy++;
		
		if (playerEnegy >= 5) playerEnegy = 5;
		
		// Each change saves energy with a fresh server timestamp, so later time away is measured
		// from this change.
		StartCoroutine(SubmitData());

	}
	
	//	ลดพลังชีวิต 1 หน่วย
	public virtual void DecreaseEnegy()
	{
		playerEnegy--;
		
		StartCoroutine(SubmitData());

	}
	
	//	บันทึกคะแนนลงเรต เรียกเมื่อ ได้คะแนนใหม่
	public virtual System.Collections.IEnumerator SubmitScore(int score)
	{
		// The response to this request is not read.
		WWWForm form = new WWWForm();
		form.AddField("app_key", DataManager.app.appKey);
		form.AddField("app_secret", DataManager.app.appSecret);
		form.AddField("fbid", DataManager.fbId);
		form.AddField("amount", score);
		
		string url = DataManager.app.serverURL + "/leaderboard/submit";
		
		WWW www = new WWW(url, form);
		yield return www;
	}
	
	//	เชิญเพื่อน
	public virtual void InviteFriend(string recieverId)
	{
		SocialHelper.SendInvite(new CallableAction(SendInviteSucceeded), recieverId);
	}
	
	//	บันทึกโปรไฟล์ผู้เล่น
	public virtual void SaveData()
	{
		DataManager.SaveProfile();
	}
	
	//	เริ่มเกม เรียกหลังจาก เช็คว่า face ว่า ล็อกอินยัง
	public virtual void StartGame()
	{
		StartCoroutine(LoadPictureProfile());
		StartCoroutine(LoadRankingPicture());
		
		// Energy is taken from the loaded profile before GetTime writes it back with the new
		// timestamp.
		playerEnegy = DataManager.player.enegy;
		StartCoroutine(CheckPlayerBonus());

		// GetTime runs alongside the picture coroutines, so scene 1 can load before the pictures
		// finish; they keep running on this persistent object.
		StartCoroutine(GetTime());
	}
	
	public virtual void LoginSucceeded()
	{
		DataManager.LoadProfile();
		loginSucceed = true;
	}
	
	//	เซ็ตค่าเสร็จ กำลังเรียก call back เมื่อ get เพื่อนได้แล้ว เรียก get topworld ต่อ
	private void GetTopFriendSucceeded()
	{
		SocialHelper.GetTopWorld(new CallableAction(GetTopWorldSucceeded), topWorldLimit);
	}
	
	//	เซ็ตค่าเสร็จ กำลังเรียก call back เมื่อ get topworld ได้แล้ว เรียก get invite ต่อ
	private void GetTopWorldSucceeded()
	{
		SocialHelper.GetInvite(new CallableAction(this.StartGame));
	}
	
	//	หาค่าเวลาเพื่อ ดูว่าพลังชีวิตได้เพิ่มหรือยัง
	private System.Collections.IEnumerator GetTime()
	{
		string url = DataManager.app.serverURL + "/util/timestamp";
		
		WWW www = new WWW(url);
		yield return www;
		
		IDictionary result = MiniJSONDecode.Json.Deserialize(www.text) as IDictionary;
		// Without the server's time the saved one is kept, so no time away is counted.
		newTime = result != null ? RuntimeServices.UnboxInt32(result["data"]) : DataManager.player.lastTime;
		
		int oldTime = DataManager.player.lastTime;
		
		// The difference goes straight into the seconds counter. If the timestamp request failed,
		// newTime equals oldTime and nothing is added.
		differentTimeStart = newTime - oldTime;
		countTimeOnUpdate += differentTimeStart;
		
		DataManager.player.lastTime = newTime;
		DataManager.player.enegy = playerEnegy;
		
		SaveData();
		
		Application.LoadLevel(1);

	}
	
	//	หลังเชิญเพื่อนเสร็จ
	private void SendInviteSucceeded()
	{
		SocialHelper.GetInvite(new CallableAction(ResetPanel));
	}
	
	//	หลังเชิญเพื่อนเสร็จ
	private void ResetPanel()
	{
		GameObject targetInvitePanel = GameObject.Find(targetResetPanelName);
		// The panel is found by name, told to change its invite page by -1, and its
		// PanelController's checkButton is set.
		targetInvitePanel.SendMessage("ChangePageInvite", -1);
		PanelController targetPanelController = targetInvitePanel.GetComponent(typeof(PanelController)) as PanelController;
		targetPanelController.checkButton = true;
	}
	
	//	โหลดรูปเพื่อน friendIds[i] ของเราใน list ชื่อ profilePicture
	public virtual System.Collections.IEnumerator LoadPictureProfile()
	{
		// Both lists are rebuilt, and every slot starts as facebookBlank so a texture exists while
		// downloads are pending.
		profilePicture = new ArrayList();
		profilePictureId = new List<String>();
		
		profilePicture.Add(facebookBlank);
		profilePictureId.Add(SocialManager.meId);
		
		for (int i = 0; i < SocialManager.friendIds.Count; i++)
		{
			profilePicture.Add(facebookBlank);
			profilePictureId.Add(((string)(RuntimeServices.Coerce(SocialManager.friendIds[i], typeof(string)))));
		}
		
		// For an uncached id the picture is requested twice: once here to write the PNG cache, and
		// once by LoadImageFormServer(i), which fills slot i.
		for (int i = 0; i < profilePicture.Count; i++)
		{
			string path = null;
			
			// In the editor pictures are cached under the project data path, and in builds under
			// persistentDataPath; each file is named after its id.
			if (Application.isEditor)
				path = Path.Combine(Application.dataPath, "img/" + profilePictureId[i].ToString() + ".png");
			else
				path = Path.Combine(Application.persistentDataPath, "img/" + profilePictureId[i].ToString() + ".png");
			
			if (!File.Exists(path))
			{
				
				WWW www = new WWW("https://graph.facebook.com/" + profilePictureId[i].ToString() + "/picture?type=square");
				yield return www;
				
				StartCoroutine(LoadImageFormServer(i));
				
				
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllBytes(path, www.texture.EncodeToPNG());
			}
			else
			{
				// LoadImage resizes the texture to the stored image, so the 50 by 50 size is only
				// a starting value.
				Texture2D tex = new Texture2D(50, 50);
				tex.LoadImage(File.ReadAllBytes(path));
				yield return tex;
				profilePicture[i] = tex;
			}
		}
	}
	
	public virtual System.Collections.IEnumerator LoadImageFormServer(int index)
	{
		WWW www = new WWW("https://graph.facebook.com/" + profilePictureId[index].ToString() + "/picture?type=square");
		yield return www;
		
		profilePicture[index] = www.texture;
	}
	
	//	โหลดรุปของเพื่อนที่ติดอยู่เป็นขั้นดาม ใน ranking 
	public virtual System.Collections.IEnumerator LoadRankingPicture()
	{
		profileRankPicture = new ArrayList();
		profileRankPictureId = new List<String>();
		
		// Slot i here matches entry i of SocialHelper.topWorld, and this list has no entry for the
		// player.
		for (int i = 0; i < SocialHelper.topWorld.Count; i++)
		{
			profileRankPicture.Add(facebookBlank);
			profileRankPictureId.Add(((string)(RuntimeServices.Coerce(SocialHelper.topWorld[i].id, typeof(string)))));
		}
		
		for (int i = 0; i < SocialHelper.topWorld.Count; i++)
		{
			string path = null;
			
			if (Application.isEditor)
				path = Path.Combine(Application.dataPath, "img/" + SocialHelper.topWorld[i].id.ToString() + ".png");
			else
				path = Path.Combine(Application.persistentDataPath, "img/" + SocialHelper.topWorld[i].id.ToString() + ".png");
			
			if (!File.Exists(path))
			{
				
				WWW www = new WWW("https://graph.facebook.com/" + SocialHelper.topWorld[i].id.ToString() + "/picture?type=square");
				yield return www;
				
				StartCoroutine(LoadRankingImageFromServer(i));
				
				
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllBytes(path, www.texture.EncodeToPNG());
			}
			else
			{
				Texture2D tex = new Texture2D(50, 50);
				tex.LoadImage(File.ReadAllBytes(path));
				yield return tex;
				profileRankPicture[i] = tex;
			}
		}
	}

	public virtual System.Collections.IEnumerator LoadRankingImageFromServer(int index)
	{
		WWW www = new WWW("https://graph.facebook.com/" + profileRankPictureId[index].ToString() + "/picture?type=square");
		yield return www;
		
		profileRankPicture[index] = www.texture;
	}
	
	//	ดู ช่องหรือ เกาะเปิด หรือยัง
	public virtual System.Collections.IEnumerator CheckPlayerBonus()
	{

		WWWForm form = new WWWForm();
		form.AddField("app_key", DataManager.app.appKey);
		form.AddField("app_secret", DataManager.app.appSecret);
		form.AddField("fbid", DataManager.fbId);
		
		string url = DataManager.app.serverURL + "/projector/getbonus";
		
		WWW www = new WWW(url, form);
		yield return www;
		
		IDictionary result = MiniJSONDecode.Json.Deserialize(www.text) as IDictionary;
		
		// Only the exact string "true" grants the bonus. A failed request, a response that is not
		// JSON, or any other value clears it.
		if (result != null && RuntimeServices.EqualityOperator(result["data"], "true"))
		{
			playerGetBonus = true;
		}
		else
		{
			playerGetBonus = false;
		}
	}
	
}
