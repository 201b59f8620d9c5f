/*
 * Holds scene references assigned in the inspector, one field per panel or button, with array
 * fields grouping several objects under one panel name. Being serializable lets Unity show and
 * save it as a nested field of a component. It has no behaviour of its own, so any showing, hiding
 * or clicking of these objects is handled by other code.
 */
using UnityEngine;

[System.Serializable]
public class ButtonInPanel  {
	public GameObject LoginPanel;

	public GameObject[] MainMenuPanel;

	public GameObject[] SettingPanel;
	
	public GameObject[] HowToPlayPanel;
	
	public GameObject[] ScorePanel;
	
	public GameObject[] ComboPanel;
	
	public GameObject[] TimePanel;
	
	public GameObject[] PowerPanel;
	
	public GameObject[] InvitePanel;

	public GameObject[] ResultPanel;

	public GameObject[] GamePlayPanel;

	public GameObject[] PausePanel;

	public GameObject[] StarPanel;

	public GameObject[] InvitePanelButton;
	
	public GameObject[] InviteFriendButton;
	
	public GameObject[] NotConnectButton;
	
	public GameObject[] RankingButton;
	
	public GameObject[] NotRecordButton;
	
	public GameObject[] TermButton;

	public GameObject BeforeStart;
	
	public GameObject bs0_nextButton;
	public GameObject bs0_skipButton;
	
	public GameObject bs_nextButton;
	public GameObject bs_skipButton;
	public GameObject bs_playButton;
	
	public GameObject bs_BussinessBT;
	public GameObject bs_EducationBT;
	public GameObject bs_EntertainmentBT;
	public GameObject bs_LargeBT;

	public GameObject sharedScoreButton;
}
