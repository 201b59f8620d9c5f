/*
 * Groups the scene's panels as one serializable set of inspector-assigned references, mostly
 * single GameObjects, with GamePlayPanel and pageButtonSwapObject as arrays. It runs no code and
 * keeps no state beyond these references. It also carries a MoveClickBTScript reference, so code
 * holding this object can reach that script without a separate lookup.
 */
using UnityEngine;

[System.Serializable]
public class PanelObject {
	public GameObject LoginPanel;
	public GameObject MainMenuPanel;
	public GameObject InvitePanel;
	public GameObject SettingPanel;
	public GameObject HowToPlayPanel;
	public GameObject ScoreTutorPanel;
	public GameObject ComboTutorPanel;
	public GameObject TimeTutorPanel;
	public GameObject PowerTutorPanel;
	public GameObject InviteTutorPanel;
	public GameObject TutorBG;
	public GameObject TimeUpPanel;
	public GameObject ShowResult;
	public GameObject[] GamePlayPanel;
	public GameObject PauseMenu;
	public GameObject StarPanel;
	public GameObject RankProfile;
	public GameObject NotConnectPanel;
	public GameObject LoadingPanel;
	public GameObject NotRecordPanel;
	
	public GameObject[] pageButtonSwapObject;
	public GameObject playerScoreText;
	
	public GameObject beforeStart;
	
	public GameObject termAndCondition;
	
	public GameObject bs_tutorial00;
	public GameObject bs_tutorial01;
	public GameObject bs_tutorial02;

	public GameObject beforeResultPanel;
	public GameObject rightBeforeResultPanel;
	
	public MoveClickBTScript moveClickBTScript;
}
