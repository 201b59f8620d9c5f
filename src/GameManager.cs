/*
 * Runs a timed round for four characters. Update starts a GameTimer pass and a GameScore pass each
 * frame until isTimeUp is set. GameTimer counts gameTimer down unless PanelController.pauseGame is
 * set. In the last ten seconds it plays warnings, and at zero it runs the time-up sequence.
 * OnEnable and OnRestartGame reset the timers, score, animations and floors. Awake stores the
 * instance that the static DisableResult uses, and Start caches panelController, which GameTimer
 * and Skip need.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameManager : MonoBehaviour
{
	
	public bool gameStart; 
	/// <summary>
	/// Set in Awake. It must exist before DisableResult is called, and the last GameManager to wake
	/// wins.
	/// </summary>
	[NonSerialized]
	static GameManager instance ;
	public GameStatus gameStatus;
	[HideInInspector]
	public float gameTimer;
	[HideInInspector]
	public float comboTimer;
	[HideInInspector]
	public int	comboCount;
	[HideInInspector]
	public int	totalPlayerScoreNow;
	[HideInInspector]
	public float	nowGametimer;
	public List<ProjectorList> projectorList = new List<ProjectorList>();
	public GameObject[] standPoint ;
	public GameObject[] characterObject;
	public GameObject panelObject;
	private PanelController panelController;
	public AudioClip beforeTimeOutSound;
	public AudioClip timeOutSound;
	private AudioSource selectSource;

	/// <summary>
	/// Set only two seconds after the timer reaches zero. Until then, Update keeps starting
	/// GameTimer and scoring.
	/// </summary>
	public bool isTimeUp;
	
	public GameObject showBeforeResultObj;



	void Awake()
	{
		instance = this;
    }
    
    
	// Use this for initialization
	void Start ()
	{		
        panelController = (PanelController)panelObject.GetComponent(typeof(PanelController));
		
		
		gameTimer = gameStatus.Timer;
		comboTimer = gameStatus.comboTime;
		gameStatus.playerScore = 0;		
		
		
		
	}
    
	// Update is called once per frame
	void Update ()
	{	
		// A new coroutine starts every frame. It runs synchronously up to its first yield, so the
		// decrement happens this frame. Only the time-up branch ever yields.
		if(isTimeUp == false)
		{
			StartCoroutine(GameTimer());
			GameScore();
		}
	}


	void OnEnable(){		
		
		gameStart = true;
		
		
		// Indexes 0 to 3 are used directly, so characterObject needs at least four entries. Each
		// needs a CharacterAnimation and a parent with a StandingFloor, or a
		// NullReferenceException follows.
		gameTimer = gameStatus.Timer;
		comboTimer = gameStatus.comboTime;
		gameStatus.TimeUp = false;
		gameStatus.playerScore = 0;

		characterObject[0].GetComponent< CharacterAnimation >().OnStartAnim();
		characterObject[1].GetComponent< CharacterAnimation >().OnStartAnim();
		characterObject[2].GetComponent< CharacterAnimation >().OnStartAnim();
		characterObject[3].GetComponent< CharacterAnimation >().OnStartAnim();
		
		characterObject[0].transform.parent.GetComponent<StandingFloor> ().DisableWinkTowerObj();
		characterObject[1].transform.parent.GetComponent<StandingFloor> ().DisableWinkTowerObj();
		characterObject[2].transform.parent.GetComponent<StandingFloor> ().DisableWinkTowerObj();
		characterObject[3].transform.parent.GetComponent<StandingFloor> ().DisableWinkTowerObj();	

		showBeforeResultObj.SetActiveRecursively(false);


	}


	public static void DisableResult(){
		instance.characterObject [0].transform.parent.GetComponent<StandingFloor> ().DisableWinkTowerObj ();	
		instance.characterObject [1].transform.parent.GetComponent<StandingFloor> ().DisableWinkTowerObj ();
		instance.characterObject [2].transform.parent.GetComponent<StandingFloor> ().DisableWinkTowerObj ();
		instance.characterObject [3].transform.parent.GetComponent<StandingFloor> ().DisableWinkTowerObj ();	
		instance.showBeforeResultObj.SetActiveRecursively(false);
	}

	public void OnRestartGame(){
		
		
		gameStart = false;
		
		// pauseGame is raised for the reset and cleared at the end. It is false afterwards even if
		// it was true before the call.
		PanelController.pauseGame = true;

		// Removes every object tagged Projector and empties projectorList, so the list holds no
		// references to destroyed objects.
		GameObject[] projectorObj = GameObject.FindGameObjectsWithTag("Projector");
		
		foreach(GameObject  proob in projectorObj)
		{
			
			Destroy(proob);
        }
        
        projectorList.Clear();
		gameTimer = gameStatus.Timer;
		comboTimer = gameStatus.comboTime;
		gameStatus.TimeUp = false;
		gameStatus.playerScore = 0;		
		
		for(int i = 0; i < characterObject.Length; i++)
		{
			if(characterObject[i].GetComponent< CharacterAnimation >() != null){
				characterObject[i].GetComponent< CharacterAnimation >().Restart();
			}	
		}
		
		characterObject[0].transform.parent.GetComponent<StandingFloor> ().DisableWinkTowerObj();
		characterObject[1].transform.parent.GetComponent<StandingFloor> ().DisableWinkTowerObj();
		characterObject[2].transform.parent.GetComponent<StandingFloor> ().DisableWinkTowerObj();
		characterObject[3].transform.parent.GetComponent<StandingFloor> ().DisableWinkTowerObj();	

		isTimeUp = false;
		showBeforeResultObj.SetActiveRecursively(false);
		
		PanelController.pauseGame = false;



	}
    
    public IEnumerator GameTimer()
    {
    	if(gameStatus.TimeUp == false && PanelController.pauseGame == false){
    		gameTimer -= Time.deltaTime;
        }
   
        // Example: Timer 60 and gameTimer 45 give 0.75. If gameTimer has dipped to -0.02, the
        // clamp gives 0.
        nowGametimer = gameTimer / gameStatus.Timer;
        nowGametimer = Mathf.Clamp01(nowGametimer);
		// In the last ten seconds this runs every frame. It calls each character's TimeoutAnim,
		// and it starts the warning sound whenever the AudioSource is idle.
		if(gameTimer <= 10f && gameTimer > 0f && gameStatus.TimeUp == false){
			for(int i = 0; i < characterObject.Length; i++)
			{
				if(characterObject[i].GetComponent< CharacterAnimation >() != null){
					characterObject[i].GetComponent< CharacterAnimation >().TimeoutAnim();
				}	
				
				if(gameObject.GetComponent< AudioSource >().isPlaying == false){
					SoundController.PlaySound(beforeTimeOutSound,gameObject.GetComponent< AudioSource >());				
				}
				
			}
		}
		
		// Setting gameStatus.TimeUp makes this block run once. Coroutines started during the
		// two-second wait skip both this block and the countdown.
		if(gameTimer <= 0f && gameStatus.TimeUp == false){
        	gameTimer = 0f;
        	gameStatus.TimeUp = true;	
        	
        	
        	for(int i = 0; i < characterObject.Length; i++)
			{
				if(characterObject[i].GetComponent< CharacterAnimation >() != null){
					characterObject[i].GetComponent< CharacterAnimation >().EndGameAnim();
				}					
			}

			panelController.ChangeUI((int)PanelController.MainPage.GamePlay, (int)PanelController.PopupPage.TimeUp);			

			
			characterObject[0].transform.parent.GetComponent<StandingFloor> ().DisableWinkTowerObj();
			characterObject[1].transform.parent.GetComponent<StandingFloor> ().DisableWinkTowerObj();
			characterObject[2].transform.parent.GetComponent<StandingFloor> ().DisableWinkTowerObj();
			characterObject[3].transform.parent.GetComponent<StandingFloor> ().DisableWinkTowerObj();	

			// After the wait, isTimeUp stops Update, the popup changes, and the towers start
			// blinking.
			yield return new WaitForSeconds(2f);		
			
			isTimeUp = true;
			panelController.ChangeUI((int)PanelController.MainPage.GamePlay, 16);	

			for(int i = 0; i < characterObject.Length; i++)
			{
				if(characterObject[i].transform.parent.GetComponent<StandingFloor> () != null){
					characterObject[i].transform.parent.GetComponent<StandingFloor> ().StartWinkTower();	
				}					
			}

			showBeforeResultObj.SetActiveRecursively(true);
		}
    }
    
    public void GameScore()
    {
    	// A negative score is floored to zero before the tier is chosen.
    	if(gameStatus.playerScore <= 0){
				gameStatus.playerScore = 0;
			}

    	// Example: comboCount 6 fails the check for 9 or more and passes the check for 5 or more,
    	// giving 15. When comboTimer runs out, the count resets to 0 and the value drops to 5.
    	if(comboTimer > 0){
    		comboTimer -= Time.deltaTime;
        	if(comboCount >= 9){
				totalPlayerScoreNow = 20;        
	        }else if(comboCount >= 5){
				totalPlayerScoreNow = 15;        
	        }else if(comboCount >= 2){
				totalPlayerScoreNow = 10;        
	        }else{
				totalPlayerScoreNow = 5;        
	        }
        }else{
        	if(comboTimer <= 0){
				comboCount = 0;
        		totalPlayerScoreNow = 5;        

			}	
        }
    }
    

	/// <summary>
	/// Plays the time-out sound, opens the Result popup and hides the pre-result object.
	/// </summary>
	public void Skip()
	{
		SoundController.PlaySound(timeOutSound,gameObject.GetComponent< AudioSource >());	
		panelController.ChangeUI((int)PanelController.MainPage.GamePlay, (int)PanelController.PopupPage.Result);
        
        showBeforeResultObj.SetActiveRecursively(false);

	}


	/// <summary>
	/// Indexes 1 to 4 each open one page. Any other value does nothing.
	/// </summary>
	public void MoveToBrowser(int index){
		if(index == 1)	
		{
			Application.OpenURL("http://www.projectors.example/page/projector1_business.html");
		}else if(index == 2){
			Application.OpenURL("http://www.projectors.example/page/projector2_education.html");
		}else if(index == 3){
			Application.OpenURL("http://www.projectors.example/page/projector3_home-entertainment.html");
		}else if(index == 4){
			Application.OpenURL("http://www.projectors.example/page/projector4_large-venues.html");
		}
	}
		

}

/// <summary>
/// Round settings and live state: Timer is the round length in seconds, comboTime is the combo
/// window, and TimeUp is raised once per round.
/// </summary>
[Serializable]
public class GameStatus
{
	
	//status level
	public float	Timer	;
	public bool	TimeUp	;
	public float	speedUpTimer	;
	
	public int	playerScore ;
	public float	comboTime ;
	
}

/// <summary>
/// Pairs a projector object with an index, for GameManager.projectorList.
/// </summary>
[Serializable]
public class ProjectorList
{
	public GameObject projectorObject;
	public int projectorIndex;
	
	public ProjectorList(){}
	
	public ProjectorList(GameObject _gameObject, int index)
	{
    	projectorObject = _gameObject;
		projectorIndex = index;
    }	
}
