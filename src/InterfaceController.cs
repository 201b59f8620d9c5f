/*
 * Each frame copies GameManager's rounded-up time, time-bar fill and score into NGUI labels and
 * sprites, and moves the combo bar to x -300 while the combo count is under 2. MoveOutComboUI
 * moves the bar to x 3 and calls ComboUI, which at counts 2, 5, 9 and 13 restarts comboFlashing
 * and starts ShowText. The play flag ties them together: ShowText's swap loop runs until
 * MoveInComboUI clears it.
 */
using UnityEngine;
using System.Collections;

public class InterfaceController : MonoBehaviour {
		
	//ScoreUI
	public GameObject timeBarFillSprite;
	private UIFilledSprite timeBarUIFillSprite;
	
	public GameObject timerLabel;
	private UILabel timerLabelUI;
	
	public GameObject scoreLabel;
	private UILabel scoreLabelUI;
	
	private int timer;
	private float minTimer;
	private float secondTimer;
	
	//resultUI
	public GameObject resultLabel;
	private UILabel resultLabelUI;
	
	//Combo
	public GameObject comboBar;
	public GameObject comboLabel;
	
	private UISprite comboLabelUI;
	private TweenScale comboTwScale;
	
	public GameObject comboBG;
	private UISprite comboBGUI;
	
	private int picIndex;	
	[HideInInspector]
	public bool play;
	private string textTuxture01;
	private string textTuxture02;
	
	public ComboFlashing comboFlashing;
	
	private GameManager gameManager;

	// Use this for initialization
	void Start ()
	{

		// Requires a scene object named GameManager with that component, since every per-frame
		// method reads state from it.
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		
		timeBarUIFillSprite = timeBarFillSprite.GetComponent<UIFilledSprite>();
		scoreLabelUI = scoreLabel.GetComponent<UILabel>();
		
		comboLabelUI = comboLabel.GetComponent<UISprite>();
		comboBGUI = comboBG.GetComponent<UISprite>();
		timerLabelUI = timerLabel.GetComponent<UILabel>();
		resultLabelUI = resultLabel.GetComponent<UILabel>();
		
		comboTwScale = comboLabel.GetComponent<TweenScale>();
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		TimerUI();
		ScoreUI();		
				
		// This runs on every frame while the count is below 2, so it keeps clearing play, which
		// ends any running ShowText loop, and begins the slide tween again each frame.
		if (gameManager.comboCount < 2) {
			MoveInComboUI();
		}
	}
	
	
	public void TimerUI()
	{
		// Rounds up, then integer division splits minutes and seconds: 75.2 becomes 76, which is
		// shown as 01:16.
		timer = Mathf.CeilToInt(gameManager.gameTimer);
		
		minTimer = timer / 60;
		secondTimer = timer % 60;
		
		timeBarUIFillSprite.fillAmount = gameManager.nowGametimer;
		timerLabelUI.text = string.Format("{0:00}:{1:00}", minTimer, secondTimer);		
	}
	
	public void ScoreUI()
	{
		scoreLabelUI.text = gameManager.gameStatus.playerScore.ToString();
		resultLabelUI.text = gameManager.gameStatus.playerScore.ToString();
	}
	
	public void MoveOutComboUI() 
	{
		// Skipped while a swap loop is already running, so the bar only tweens out when a new run
		// starts.
		if(!play) {
			TweenPosition.Begin(comboBar, 0.3f, new Vector3(3, -17.5f, 0));
		}
		
		ComboUI();
	}
	
	public void MoveInComboUI()
	{
		play = false;
		TweenPosition.Begin(comboBar, 0.3f, new Vector3(-300, -17.5f, 0));
	}
	
	public void ComboUI()
	{		
		// Only these four counts react; any other count leaves the current text and flash
		// unchanged.
		if(gameManager.comboCount == 2)
		{
			comboFlashing.StartFlashing();
			
			picIndex = 1;
			StartCoroutine( ShowText( picIndex ) );
		}
		else if(gameManager.comboCount == 5)
		{	
			comboFlashing.StartFlashing();
			
			picIndex = 2;
			StartCoroutine( ShowText( picIndex ) );
		}
		else if(gameManager.comboCount == 9)
		{
			comboFlashing.StartFlashing();
			
			picIndex = 3;
			StartCoroutine( ShowText( picIndex ) );
		}
		else if(gameManager.comboCount == 13)
		{
			comboFlashing.StartFlashing();

			picIndex = 4;
			StartCoroutine( ShowText( picIndex ) );
		}
	}
	
	public IEnumerator ShowText( int index )
	{			
		float speedChangeText = 0;
		
		#region First mode
		if (index == 1) 
		{
			textTuxture01 = "nice-text-0";
			textTuxture02 = "nice-text-1";						
			comboBGUI.spriteName = "nice-bar";
			comboTwScale.duration = 0.4f;
			
			speedChangeText = 0.2f;
			
		}	
		#endregion
		
		#region Second mode
		else if (index == 2) 
		{
			textTuxture01 = "good-text-0";
			textTuxture02 = "good-text-1";			
			comboBGUI.spriteName = "good-bar";
			comboTwScale.duration = 0.3f;
			
			speedChangeText = 0.15f;
		}
		#endregion
		
		#region Third mode
		else if (index == 3) 
		{
			textTuxture01 = "great-text-0";
			textTuxture02 = "great-text-1";
			comboBGUI.spriteName = "great-bar";
			comboTwScale.duration = 0.2f;
			
			speedChangeText = 0.1f;
		}	
		#endregion
		
		#region Fourth mode
		else if (index == 4) 
		{
			// No sprite names are set here, so tier 4 alternates whatever names the previous tier
			// left in the fields.
			comboTwScale.duration = 0.07f;
			
			speedChangeText = 0.07f;
		}	
		#endregion
		
		
		
		float TimeCount = 0;
		int changeIndex = 0;
		
		// A second call while play is true only updates the shared fields, so the running loop
		// shows the new names but keeps its earlier switch interval.
		if(!play)
		{
			play = true;
			
			while(play)
			{					 
				TimeCount += Time.deltaTime;
	
				// Swaps the label between the two names each time speedChangeText seconds pass,
				// for example every 0.2 s at tier 1.
				if(TimeCount > speedChangeText) 
				{	
					TimeCount = 0;
					
					if(changeIndex == 0) 
					{
						changeIndex = 1;
	
						comboLabelUI.spriteName = textTuxture02;
					} 
					else 
					{
						changeIndex = 0;
	
						comboLabelUI.spriteName = textTuxture01;
					}
				}
	
				yield return null;
			}
		}
	}
}
