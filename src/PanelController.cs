/*
 * Switches the game's screens between a main page and an optional popup by toggling panel
 * GameObjects, and reacts to presses on those screens. UseButton compares the pressed object
 * against the arrays in button, updates game, energy and loader state, and calls ChangeUI, which
 * records the new pages and runs SetUI to enable and disable panels and then fade in. buttonAction
 * locks input from a page-changing press until SetUI's fade finishes, while checkButton asks the
 * next Update to recompute ranking and invite page counts and arrow visibility. Update also blinks
 * the menu's next-list icons, redraws energy icons, and, while the terms popup is open, shows its
 * up and down arrows from the scrollbar position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;

/// <summary>
/// Screen transitions here go through ChangeUI, so nowMainPage and nowPopupPage are set before
/// SetUI toggles the matching panels.
/// </summary>
[System.Serializable]
public class PanelController : MonoBehaviour {

    /// <summary>
    /// Full-screen pages. ChangeUI receives them as ints and casts back, so this declaration order
    /// fixes the numbers callers pass.
    /// </summary>
    public enum MainPage{
        LoginPage,
        MenuPage,
        GamePlay,
        None,
        InviteFriend,
		BeforeStart,
    }
    /// <summary>
    /// Overlay pages shown over the main page. Values count from None = 0, so TimeUp is 8 and Term
    /// is 15; SetUI also tests TimeUp+8, which is 16 and has no name here.
    /// </summary>
    public enum PopupPage{
        None,
        Settings,
        HowToPlay,
        ScoreTutor,
        ComboTutor,
        TimeTutor,
        PowerTutor,
        InviteTutor,
        TimeUp,
        Result,
        Pause,
        Star,
        NotConnect,
        Loading,
		NotRecord,
        Term,
    }
    /// <summary>
    /// Which leaderboard Update shows: it picks the tab sprites, the label text and which page
    /// count drives the ranking arrows.
    /// </summary>
    public enum ScorePage{
        Friend,
        World,
    }
    /// <summary>
    /// Static, so it is shared by every instance and readable by other classes without a reference;
    /// set true by the pause button and false on resume or restart.
    /// </summary>
    [System.NonSerialized]public static bool pauseGame = false;
    
    /// <summary>
    /// Holds the clickable objects that UseButton and BeforeStartButtonClick compare the pressed
    /// GameObject against.
    /// </summary>
    public ButtonInPanel        button;
    /// <summary>
    /// Holds the panel GameObjects that SetUI switches on and off.
    /// </summary>
    public PanelObject          panel;
    /// <summary>
    /// Supplies the energy icons that CheckplayerEnegy redraws.
    /// </summary>
    public PlayerEnegy          player;
    public GameObject           gameManagerObj;
    public GameObject           playerManagerObj;
    /// <summary>
    /// Seconds since the next-list icons last swapped; reset to 0 at each swap after 0.3 s, so any
    /// time beyond 0.3 is dropped rather than carried over.
    /// </summary>
    private float               swapTextureCount = 0;
    /// <summary>
    /// 0 or 1: which of the two next-list sprites is currently shown.
    /// </summary>
    private int                 swapTextureIndex = 0;
    /// <summary>
    /// One-shot request: the next Update clears it and recomputes page counts, arrow visibility and
    /// the friend/world tab. Set by Start, SetUI and many presses.
    /// </summary>
    public  bool                checkButton;
    /// <summary>
    /// Input lock: while true, UseButton ignores every press. Set by presses that change screens
    /// and cleared only at the end of SetUI after the fade-in, so a press that sets it must lead to
    /// a ChangeUI call or input stays locked.
    /// </summary>
    private bool                buttonAction = false;
    
    /// <summary>
    /// Current pages, written by ChangeUI before SetUI runs and read by Update and by the Star
    /// popup to know where to return.
    /// </summary>
    [HideInInspector]public MainPage    nowMainPage = MainPage.LoginPage;
    [HideInInspector]public PopupPage   nowPopupPage = PopupPage.None;
    [HideInInspector]public ScorePage   nowScorePage = ScorePage.Friend;
    
    /// <summary>
    /// Scrolled content of the terms popup; the arrow buttons move its local y in steps of gap,
    /// clamped to maxUpTerm and maxDownTerm.
    /// </summary>
    public UIDraggablePanel termDragable;
    
    public UILabel          friendWorldLabel;
    /// <summary>
    /// Its mScroll, from 0 to 1, decides which terms arrows Update shows while checkScrollBar is
    /// true.
    /// </summary>
    public UIScrollBar      scrollBar;
    
    /// <summary>
    /// When false, Update leaves upSprite and downSprite alone; cleared while a clamped spring runs
    /// so the arrows set by the press are not overwritten each frame.
    /// </summary>
    private bool            checkScrollBar;
    /// <summary>
    /// Act both as scroll indicators and as the buttons that move the terms panel.
    /// </summary>
    public GameObject       upSprite;
    public GameObject       downSprite;
    
    private GameManager     gameManager;
    private RankingLoader   rankingLoader;
    private LoadData        loadData;
    /// <summary>
    /// Energy value last drawn; CheckplayerEnegy redraws only when loadData.playerEnegy differs
    /// from it. Starts at 0.
    /// </summary>
    private int             nowEnegy;
    
    /// <summary>
    /// Bounds and step for the terms panel's local y: a press moves it 300 units and never springs
    /// it past 67 or 1525. timeSpring is passed to SpringPanel.Begin and, minus one, is the delay
    /// in seconds before checkScrollBar turns back on.
    /// </summary>
    private float           maxDownTerm     = 1525;
    private float           maxUpTerm       = 67;
    private float           gap             = 300;
    private float           timeSpring      = 5;
    
    /// <summary>
    /// Gets RankingLoader from this GameObject and LoadData from the object named LoadData, empties
    /// the img folder under persistentDataPath, shows the login page, and only then fetches
    /// GameManager. That order works for the first ChangeUI because SetUI's LoginPage and None
    /// branches never read gameManager; opening a page whose branch does would need gameManager
    /// fetched first.
    /// </summary>
    public virtual void Start() {
        rankingLoader                   = ((RankingLoader)(gameObject.GetComponent(typeof(RankingLoader))));
        loadData                        = ((LoadData)(GameObject.Find("LoadData").GetComponent(typeof(LoadData))));
        
        string path                   = System.IO.Path.Combine(Application.persistentDataPath,"img");
        // Delete with recursive true removes the folder and any files in it; CreateDirectory then
        // leaves an empty img folder for this run.
        if(System.IO.Directory.Exists(path))
            System.IO.Directory.Delete(path,true);
        System.IO.Directory.CreateDirectory(path);
        
        ChangeUI((int)MainPage.LoginPage,(int)PopupPage.None);
        gameManager                     = (GameManager)(gameManagerObj.GetComponent(typeof(GameManager)));
        // Makes the first Update compute ranking and invite page counts and arrow states.
        checkButton                     = true;
    }
    
    /// <summary>
    /// Runs every frame: the menu icon blink and energy icons, the terms arrows, then the one-shot
    /// arrow recomputation requested by checkButton.
    /// </summary>
    public virtual void Update() {
        // Only on the bare menu, with no popup over it.
        if(nowMainPage==MainPage.MenuPage && nowPopupPage==PopupPage.None) {
            //Check Time Out Swap Texture for Next Button
            swapTextureCount += Time.deltaTime;
            // Swaps both next-list icons between the -0 and -1 sprites about every 0.3 s, so they
            // blink in step.
            if(swapTextureCount>0.3f) {
                swapTextureCount = 0;
                if(swapTextureIndex==0) {
                    swapTextureIndex = 1;
                    ((UISprite)panel.pageButtonSwapObject[0].GetComponent(typeof(UISprite))).spriteName = "icon-nextlist-bp-1";
                    ((UISprite)panel.pageButtonSwapObject[1].GetComponent(typeof(UISprite))).spriteName = "icon-nextlist-bp-1";
                }
                else {
                    swapTextureIndex = 0;
                    ((UISprite)panel.pageButtonSwapObject[0].GetComponent(typeof(UISprite))).spriteName = "icon-nextlist-bp-0";
                    ((UISprite)panel.pageButtonSwapObject[1].GetComponent(typeof(UISprite))).spriteName = "icon-nextlist-bp-0";
                }
            }
            // Called every frame here, but it redraws only when the energy has changed.
            CheckplayerEnegy();
        }
        if(checkScrollBar) {
            // mScroll strictly between 0 and 1 shows both arrows, 1 or more shows only upSprite, 0
            // or less shows only downSprite; for example 0.5 shows both.
            if (scrollBar.mScroll > 0) {
                if(scrollBar.mScroll < 1) {
                    upSprite.SetActiveRecursively(true);
                    downSprite.SetActiveRecursively(true);
                }
                else {
                    upSprite.SetActiveRecursively(true);
                    downSprite.SetActiveRecursively(false);
                }
            }
            else {
                upSprite.SetActiveRecursively(false);
                downSprite.SetActiveRecursively(true);
            }
        }
        if(checkButton) {
            checkButton = false;
            // Page counts are ceilings of item count over profilePerPage; the *1f forces float
            // division. With profilePerPage 10 and 23 invites, 2.3 rounds up to 3 pages, where
            // integer division would give 2 and leave the last 3 entries unreachable. Zero items
            // give 0 pages.
            rankingLoader.maxIndex = Mathf.CeilToInt(SocialHelper.invite.Count*1f/rankingLoader.profilePerPage);
            rankingLoader.rankingMaxIndex = Mathf.CeilToInt(SocialHelper.topFriend.Count*1f/rankingLoader.profilePerPage);
            rankingLoader.worldRankingMaxIndex = Mathf.CeilToInt(SocialHelper.topWorld.Count*1f/rankingLoader.profilePerPage);
            
            // InvitePanelButton[1] is shown only while a later page exists and [2] only while
            // currentIndex is above 0. With 3 pages: index 0 shows [1], index 1 shows both, index
            // 2 shows only [2]; one page or none hides both.
            if(rankingLoader.maxIndex<=1) {
                button.InvitePanelButton[1].SetActiveRecursively(false);
                button.InvitePanelButton[2].SetActiveRecursively(false);
            }
            else if(rankingLoader.currentIndex>=rankingLoader.maxIndex-1) {
                button.InvitePanelButton[2].SetActiveRecursively(true);
                button.InvitePanelButton[1].SetActiveRecursively(false);
            }
            else if(rankingLoader.currentIndex==0){
                button.InvitePanelButton[1].SetActiveRecursively(true);
                button.InvitePanelButton[2].SetActiveRecursively(false);
            }
            else {
                button.InvitePanelButton[1].SetActiveRecursively(true);
                button.InvitePanelButton[2].SetActiveRecursively(true);
            }
            
            // Friend tab: lights the friend tab sprite, dims the world one and sets the label
            // before choosing the ranking arrows.
            if(nowScorePage==ScorePage.Friend) {
            
                ((UISprite)button.RankingButton[0].transform.GetChild(0).gameObject.GetComponent(typeof(UISprite))).spriteName = "mainmeru-friendvs-v2-bp-1";
                ((UISprite)button.RankingButton[1].transform.GetChild(0).gameObject.GetComponent(typeof(UISprite))).spriteName = "mainmeru-worldvs-v2-bp-0";
                friendWorldLabel.text = "Friend";
                
                // RankingButton[2] and [3] follow the same pattern as the invite arrows, using
                // rankingMaxIndex and rankingCurrentIndex.
                if(rankingLoader.rankingMaxIndex<=1) {
                    button.RankingButton[2].SetActiveRecursively(false);
                    button.RankingButton[3].SetActiveRecursively(false);
                }
                else if(rankingLoader.rankingMaxIndex >= 9) {
                    if(rankingLoader.rankingCurrentIndex>=9) {
                        button.RankingButton[3].SetActiveRecursively(true);
                        button.RankingButton[2].SetActiveRecursively(false);
                    }
                    else if(rankingLoader.rankingCurrentIndex==0){
                        button.RankingButton[2].SetActiveRecursively(true);
                        button.RankingButton[3].SetActiveRecursively(false);
                    }
                    else {
                        button.RankingButton[2].SetActiveRecursively(true);
                        button.RankingButton[3].SetActiveRecursively(true);
                    }
                }
                else if(rankingLoader.rankingMaxIndex < 9) {
                    // With fewer than 9 pages, the end is reached on the last page, whose index is
                    // the page count less one, as with the invite arrows.
                    if(rankingLoader.rankingCurrentIndex >= rankingLoader.rankingMaxIndex-1) {
                        button.RankingButton[3].SetActiveRecursively(true);
                        button.RankingButton[2].SetActiveRecursively(false);
                    }
                    else if(rankingLoader.rankingCurrentIndex==0){
                        button.RankingButton[2].SetActiveRecursively(true);
                        button.RankingButton[3].SetActiveRecursively(false);
                    }
                    else {
                        button.RankingButton[2].SetActiveRecursively(true);
                        button.RankingButton[3].SetActiveRecursively(true);
                    }
                }
                else {
                    button.RankingButton[2].SetActiveRecursively(true);
                    button.RankingButton[3].SetActiveRecursively(true);
                }
            }
            else if(nowScorePage==ScorePage.World) {
                ((UISprite)button.RankingButton[0].transform.GetChild(0).gameObject.GetComponent(typeof(UISprite))).spriteName = "mainmeru-friendvs-v2-bp-0";
                ((UISprite)button.RankingButton[1].transform.GetChild(0).gameObject.GetComponent(typeof(UISprite))).spriteName = "mainmeru-worldvs-v2-bp-1";
                friendWorldLabel.text = "World";
                
                if(rankingLoader.worldRankingMaxIndex <= 1) {
                    button.RankingButton[2].SetActiveRecursively(false);
                    button.RankingButton[3].SetActiveRecursively(false);
                }
                else if(rankingLoader.worldRankingMaxIndex >= 9) {
                    if(rankingLoader.worldRankingCurrentIndex >= 9) {
                        button.RankingButton[3].SetActiveRecursively(true);
                        button.RankingButton[2].SetActiveRecursively(false);
                    }
                    else if(rankingLoader.worldRankingCurrentIndex<1){
                        button.RankingButton[2].SetActiveRecursively(true);
                        button.RankingButton[3].SetActiveRecursively(false);
                    }
                    else {
                        button.RankingButton[2].SetActiveRecursively(true);
                        button.RankingButton[3].SetActiveRecursively(true);
                    }
                }
                else if(rankingLoader.worldRankingMaxIndex < 9) {
                    if(rankingLoader.worldRankingCurrentIndex >= rankingLoader.worldRankingMaxIndex-1) {
                        button.RankingButton[3].SetActiveRecursively(true);
                        button.RankingButton[2].SetActiveRecursively(false);
                    }
                    else if(rankingLoader.worldRankingCurrentIndex<1){
                        button.RankingButton[2].SetActiveRecursively(true);
                        button.RankingButton[3].SetActiveRecursively(false);
                    }
                    else {
                        button.RankingButton[2].SetActiveRecursively(true);
                        button.RankingButton[3].SetActiveRecursively(true);
                    }
                }
                else {
                    button.RankingButton[2].SetActiveRecursively(true);
                    button.RankingButton[3].SetActiveRecursively(true);
                }
            }
        }
    }
    
    /// <summary>
    /// Coroutine run for a pressed object, ignored entirely while buttonAction is set. The groups
    /// below are separate if statements tested in turn against gameObj, and a branch that yields
    /// for a fade holds the rest of the method until that fade finishes.
    /// </summary>
    public virtual IEnumerator UseButton(GameObject gameObj) {
        if(!buttonAction) {
            //LoginPage
            if(button.LoginPanel == gameObj) {
                nowScorePage = ScorePage.Friend;

                rankingLoader.maxIndex = Mathf.CeilToInt(SocialHelper.invite.Count*1f/rankingLoader.profilePerPage);
                rankingLoader.rankingMaxIndex = Mathf.CeilToInt(SocialHelper.topFriend.Count*1f/rankingLoader.profilePerPage);
                rankingLoader.worldRankingMaxIndex = Mathf.CeilToInt(SocialHelper.topWorld.Count*1f/rankingLoader.profilePerPage);
                Fade.alphaFade = 1;
                ChangeUI((int)MainPage.MenuPage,(int)PopupPage.None);
				StartCoroutine(rankingLoader.ChangePageRanking(-1));
            }
            
            //menuPage
            if(button.MainMenuPanel[0] == gameObj) {
                buttonAction = true;
                if(loadData.playerEnegy<=0) {
                    ChangeUI((int)MainPage.MenuPage, (int)PopupPage.Star);
                        checkButton = true;
                }
                else if(Application.internetReachability != NetworkReachability.NotReachable) {
                    if(loadData.playerEnegy>0) {
                        loadData.DecreaseEnegy();
                        yield return StartCoroutine(Fade.FadeAnimation(5,true));
                        ChangeUI((int)MainPage.BeforeStart,(int)PopupPage.None);
                    }
                }
                else {
                    ChangeUI((int)MainPage.LoginPage, (int)PopupPage.NotConnect);
                    StartCoroutine(rankingLoader.ChangePageRanking(2));
                    checkButton = true;
                }
            }
            else if(button.BeforeStart == gameObj) {
                yield return StartCoroutine(Fade.FadeAnimation(2,true));
                
                ChangeUI((int)MainPage.GamePlay,(int)PopupPage.None);
            }
            else if(button.MainMenuPanel[1] == gameObj) {
                buttonAction = true;
                yield return StartCoroutine(Fade.FadeAnimation(5,true));
                ChangeUI((int)MainPage.InviteFriend,(int)PopupPage.None);
                
				StartCoroutine(rankingLoader.ChangePageInvite(-1));
                checkButton = true;
            }
            else if(button.MainMenuPanel[2] == gameObj) {
                buttonAction = true;
                yield return StartCoroutine(Fade.FadeAnimation(5,true));
                ChangeUI((int)MainPage.None,(int)PopupPage.Settings);
            }
            //SettingPage
            if(button.SettingPanel[0] == gameObj) {
                if (SoundManager.soundOn) {
                    SoundManager.soundOn = false;
                    AudioListener.volume = 0f;
                }
                else {
                    SoundManager.soundOn = true;
                    AudioListener.volume = 1f;
                }
                SwapSoundButton(button.SettingPanel[0], "setting-on-bp-0", "setting-on-bp-1");
            }
            else if(button.SettingPanel[1] == gameObj) {
                buttonAction = true;
                ChangeUI((int)MainPage.None,(int)PopupPage.HowToPlay);
            }
            else if(button.SettingPanel[2] == gameObj) {
                buttonAction = true;
                yield return StartCoroutine(Fade.FadeAnimation(5,true));
                ChangeUI((int)MainPage.None, (int)PopupPage.Term);
                checkScrollBar = true;
            }
            else if(button.SettingPanel[3] == gameObj) {
                buttonAction = true;
                yield return StartCoroutine(Fade.FadeAnimation(5,true));
                ChangeUI((int)MainPage.MenuPage, (int)PopupPage.None);
                StartCoroutine(rankingLoader.ChangePageRanking(-1));
                checkButton = true;
            }
            //HowToPlayPage
            if(button.HowToPlayPanel[0] == gameObj){
                buttonAction = true;
                ChangeUI((int)MainPage.MenuPage,(int)PopupPage.Settings);
            }
            else if(button.HowToPlayPanel[1] == gameObj){
                buttonAction = true;
                ChangeUI((int)MainPage.None,(int)PopupPage.ScoreTutor);
            }
            //ScoreTutorPage
            if(button.ScorePanel[0] == gameObj){
                buttonAction = true;
                ChangeUI((int)MainPage.MenuPage,(int)PopupPage.Settings);
            }
            else if(button.ScorePanel[1] == gameObj){
                buttonAction = true;
                ChangeUI((int)MainPage.None,(int)PopupPage.ComboTutor);
            }
            else if(button.ScorePanel[2] == gameObj){
                buttonAction = true;
                ChangeUI((int)MainPage.None,(int)PopupPage.HowToPlay);
            }
            //ComboTutorPage
            if(button.ComboPanel[0] == gameObj){
                buttonAction = true;
                ChangeUI((int)MainPage.MenuPage,(int)PopupPage.Settings);
            }
            else if(button.ComboPanel[1] == gameObj){
                buttonAction = true;
                ChangeUI((int)MainPage.None,(int)PopupPage.TimeTutor);
            }
            else if(button.ComboPanel[2] == gameObj){
                buttonAction = true;
                ChangeUI((int)MainPage.None,(int)PopupPage.ScoreTutor);
            }
            //TimeTutorPage
            if(button.TimePanel[0] == gameObj){
                buttonAction = true;
                ChangeUI((int)MainPage.MenuPage,(int)PopupPage.Settings);
            }
            else if(button.TimePanel[1] == gameObj){
                buttonAction = true;
                ChangeUI((int)MainPage.None,(int)PopupPage.PowerTutor);
            }
            else if(button.TimePanel[2] == gameObj){
                buttonAction = true;
                ChangeUI((int)MainPage.None,(int)PopupPage.ComboTutor);
            }
            //PowerTutorPage
            if(button.PowerPanel[0] == gameObj){
                buttonAction = true;
                ChangeUI((int)MainPage.MenuPage,(int)PopupPage.Settings);
            }
            else if(button.PowerPanel[1] == gameObj){
                buttonAction = true;
                ChangeUI((int)MainPage.None,(int)PopupPage.InviteTutor);
            }
            else if(button.PowerPanel[2] == gameObj){
                buttonAction = true;
                ChangeUI((int)MainPage.None,(int)PopupPage.TimeTutor);
            }
            //InviteTutorPage
            if(button.InvitePanel[0] == gameObj){
                buttonAction = true;
                ChangeUI((int)MainPage.MenuPage,(int)PopupPage.Settings);
            }
            else if(button.InvitePanel[1] == gameObj){
                buttonAction = true;
                ChangeUI((int)MainPage.None,(int)PopupPage.PowerTutor);
            }
            // Each invite button stands for one slot on the current invite page; sending an invite
            // sets no buttonAction.
            for(int index = 0; index < button.InviteFriendButton.Length; index++) {
                if(button.InviteFriendButton[index] == gameObj) {
                    InviteFriend(index);
                }
            }
            //ResultPage
            if(button.ResultPanel[0] == gameObj) {
                if(!buttonAction) {
                    buttonAction = true;
                    checkButton = true;
                    
                    if(Application.internetReachability != NetworkReachability.NotReachable) {
                        ChangeUI((int)MainPage.LoginPage,(int)PopupPage.Loading);
						yield return StartCoroutine(loadData.SubmitScore(gameManager.gameStatus.playerScore));
                    }
                    
                    gameManager.OnRestartGame();
                    if(Application.internetReachability != NetworkReachability.NotReachable) {
                        loadData.LoginSucceeded();
                    }
                    else {
                        ChangeUI((int)MainPage.LoginPage, (int)PopupPage.NotConnect);
                    }
                }
            }
            // Pause button works only before time is up.
            if(button.GamePlayPanel[0] == gameObj) {
                if(!gameManager.gameStatus.TimeUp) {
                    buttonAction = true;
                    pauseGame = true;
                    ChangeUI((int)MainPage.GamePlay,(int)PopupPage.Pause);
                }
            }
            //PausePage
            if(button.PausePanel[0] == gameObj) {
                buttonAction = true;
                pauseGame = false;            
                ChangeUI((int)MainPage.GamePlay,(int)PopupPage.None);
            }
            else if(button.PausePanel[1] == gameObj) {
                if(loadData.playerEnegy>0){
                    buttonAction = true;
                    loadData.DecreaseEnegy();
                    gameManager.OnRestartGame();
                    pauseGame = false;
                    yield return StartCoroutine(Fade.FadeAnimation(5,true));
                    ChangeUI((int)MainPage.GamePlay,(int)PopupPage.None);
                    gameManager.gameStart=true;
                }
                else {
                    buttonAction = true;
                    ChangeUI((int)MainPage.GamePlay,(int)PopupPage.Star);
                }
            }
            else if(button.PausePanel[2] == gameObj) {
                buttonAction = true;
                gameManager.OnRestartGame();
                ChangeUI((int)MainPage.LoginPage, (int)PopupPage.Loading);
                loadData.LoginSucceeded();
                
            }
            //StarPage
            if(button.StarPanel[0] == gameObj) {
                buttonAction = true;
                if(nowMainPage==MainPage.MenuPage) {
                    ChangeUI((int)MainPage.MenuPage,(int)PopupPage.None);
                }
                else if(nowMainPage==MainPage.GamePlay) {
                    ChangeUI((int)MainPage.GamePlay,(int)PopupPage.Pause);
                }
                
				StartCoroutine(rankingLoader.ChangePageRanking(2));
                checkButton = true;
            }
            //InviteFriendPage
            if(button.InvitePanelButton[0] == gameObj) {
                buttonAction = true;
                yield return StartCoroutine(Fade.FadeAnimation(5,true));
                ChangeUI((int)MainPage.MenuPage,(int)PopupPage.None);
                nowScorePage = ScorePage.Friend;
                
				StartCoroutine(rankingLoader.ChangePageRanking(-1));
                checkButton = true;
            }
            else if(button.InvitePanelButton[1] == gameObj) {
                if(!rankingLoader.loadPage){
                    StartCoroutine(rankingLoader.ChangePageInvite(0));
                }
                checkButton = true;
            }
            else if(button.InvitePanelButton[2] == gameObj) {
                if(!rankingLoader.loadPage){
                    StartCoroutine(rankingLoader.ChangePageInvite(1));
                }
                checkButton = true;
            }
            // NotConnect and NotRecord buttons both return to the login page with no popup.
            if(button.NotConnectButton[0] == gameObj) {
                buttonAction = true;
                ChangeUI((int)MainPage.LoginPage,(int)PopupPage.None);
            }
            // Tab buttons reload only when the tab actually changes, so pressing the active tab
            // does nothing.
            if(button.RankingButton[0] == gameObj) {
                if(nowScorePage!=ScorePage.Friend) {
                    nowScorePage = ScorePage.Friend;
					StartCoroutine(rankingLoader.ChangePageRanking(-1));
                    checkButton = true;
                }
            }
            else if(button.RankingButton[1] == gameObj) {
                if(nowScorePage!=ScorePage.World) {
                    nowScorePage = ScorePage.World;
					StartCoroutine(rankingLoader.ChangePageRanking(-1));
                    checkButton = true;
                }
            }
            else if(button.RankingButton[2] == gameObj) {
                if(!rankingLoader.loadPage){
					StartCoroutine(rankingLoader.ChangePageRanking(0));
                }
                checkButton = true;
            }
            else if(button.RankingButton[3] == gameObj) {
                if(!rankingLoader.loadPage){
					StartCoroutine(rankingLoader.ChangePageRanking(1));
                }
                checkButton = true;
            }
            if(button.NotRecordButton[0] == gameObj) {
				buttonAction = true;
				ChangeUI((int)MainPage.LoginPage, (int)PopupPage.None);
            }
            if(button.TermButton[0] == gameObj) {
                buttonAction = true;
                yield return StartCoroutine (Fade.FadeAnimation (5, true));
                ChangeUI ((int)MainPage.None, (int)PopupPage.Settings);
                checkScrollBar = false;
            }
            // Terms arrows. A pending timer from an earlier clamped move is cancelled first and
            // checkScrollBar turned back on, so an earlier timer cannot fire during this move.
            if((upSprite == gameObj) || (downSprite == gameObj)) {
                if(IsInvoking("InvokeReturnCheckScrollBarTrue")) {
                    checkScrollBar = true;
                    CancelInvoke("InvokeReturnCheckScrollBarTrue");
                }
                if((upSprite == gameObj)) {
               
                    // Moving up lowers local y by gap. If that would pass maxUpTerm it springs to
                    // exactly 67, sets the arrows by hand and keeps Update from changing them for
                    // timeSpring-1 = 4 s. Example: from y 200, -100 is below 67, so it springs to
                    // 67; from y 1000 it springs to 700 with Update still driving the arrows.
                    if((termDragable.transform.localPosition+(Vector3.down*gap)).y < maxUpTerm ) {
                        SpringPanel.Begin(termDragable.gameObject, new Vector3(termDragable.transform.localPosition.x, maxUpTerm, termDragable.transform.localPosition.z),timeSpring);
                        checkScrollBar = false;
                        upSprite.SetActiveRecursively(false);
                        downSprite.SetActiveRecursively(true);
                        Invoke("InvokeReturnCheckScrollBarTrue",timeSpring-1);
                    }
                    else {
                        checkScrollBar = true;
                        SpringPanel.Begin(termDragable.gameObject, termDragable.transform.localPosition+Vector3.down*gap,timeSpring);
                    }
                }
                if((downSprite == gameObj)) {
                    // Moving down raises y by gap, clamped at maxDownTerm the same way: from y
                    // 1400, 1700 exceeds 1525, so it springs to 1525, shows only upSprite and
                    // pauses Update's arrow logic for 4 s.
                    if((termDragable.transform.localPosition+Vector3.up*gap).y > maxDownTerm ) {
                        checkScrollBar = false;
                        SpringPanel.Begin(termDragable.gameObject,new Vector3(termDragable.transform.localPosition.x, maxDownTerm, termDragable.transform.localPosition.z),timeSpring);
                        upSprite.SetActiveRecursively(true);
                        downSprite.SetActiveRecursively(false);
                        Invoke("InvokeReturnCheckScrollBarTrue",timeSpring-1);
                    }
                    else {
                        checkScrollBar = true;
                        SpringPanel.Begin(termDragable.gameObject, termDragable.transform.localPosition+Vector3.up*gap,timeSpring);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Called by Invoke after a clamped terms move to hand the arrows back to Update.
    /// </summary>
    public virtual void InvokeReturnCheckScrollBarTrue() {
        checkScrollBar = true;
    }
    /// <summary>
    /// Casts the ints straight to the enums with no range check, so values outside the names are
    /// stored as they are and match no SetUI branch except 16 in the popup chain. StartCoroutine
    /// runs SetUI at once up to its fade yield, so panels have switched by the time ChangeUI
    /// returns.
    /// </summary>
    public virtual void ChangeUI(int _MainPage,int _PopupPage) {
        nowMainPage = ((MainPage)_MainPage);
        nowPopupPage = ((PopupPage)_PopupPage);
        StartCoroutine(SetUI());
    }
    
    /// <summary>
    /// Applies nowMainPage, then nowPopupPage, by turning panels on and off; each branch names its
    /// own list, so panels it does not name keep their state. It then waits for the fade-in and
    /// clears buttonAction, which is what unlocks UseButton.
    /// </summary>
    public virtual IEnumerator SetUI() {
        //Enable/Disable MainPage Panel
        if(nowMainPage==MainPage.LoginPage) {
            Enable(panel.LoginPanel);
            for(int panelCount = 0; panelCount<panel.GamePlayPanel.Length; panelCount++) {
                Disable(panel.GamePlayPanel[panelCount]);
            }
            Disable(panel.MainMenuPanel);
            Disable(panel.InvitePanel);
        }
        else if(nowMainPage==MainPage.MenuPage) {
            Enable(panel.MainMenuPanel);
            CheckplayerEnegy();
            for(int panelCount = 0; panelCount<panel.GamePlayPanel.Length; panelCount++) {
                Disable(panel.GamePlayPanel[panelCount]);
            }
            checkButton = true;
            Disable(panel.LoginPanel);
            Disable(panel.InvitePanel);
        }
        else if(nowMainPage==MainPage.GamePlay) {
            for(int panelCount = 0; panelCount<panel.GamePlayPanel.Length; panelCount++) {
                Enable(panel.GamePlayPanel[panelCount]);
            }
            GameManager.DisableResult();
            Disable(panel.LoginPanel);
            Disable(panel.MainMenuPanel);
            Disable(panel.InvitePanel);
            Disable(panel.beforeStart);
        }
        else if(nowMainPage==MainPage.None) {
            Disable(panel.LoginPanel);
            Disable(panel.MainMenuPanel);
            Disable(panel.InvitePanel);
            for(int panelCount = 0; panelCount<panel.GamePlayPanel.Length; panelCount++) {
                Disable(panel.GamePlayPanel[panelCount]);
            }
        }
        else if(nowMainPage==MainPage.InviteFriend) {
            Enable(panel.InvitePanel);
            Disable(panel.LoginPanel);
            Disable(panel.MainMenuPanel);
            for(int panelCount = 0; panelCount<panel.GamePlayPanel.Length; panelCount++) {
                Disable(panel.GamePlayPanel[panelCount]);
            }
        }
		else if(nowMainPage==MainPage.BeforeStart) {
			Enable(panel.beforeStart);
			Enable(panel.bs_tutorial00);
			Disable(panel.bs_tutorial01);
			Disable(panel.bs_tutorial02);
			Disable(panel.MainMenuPanel);
		}
        
        //Enable/Disable PopupPage Panel
        if(nowPopupPage==PopupPage.None) {
            Disable(panel.SettingPanel);
            Disable(panel.HowToPlayPanel);
            Disable(panel.ScoreTutorPanel);
            Disable(panel.ComboTutorPanel);
            Disable(panel.TimeTutorPanel);
            Disable(panel.PowerTutorPanel);
            Disable(panel.InviteTutorPanel);
            Disable(panel.TutorBG);
            Disable(panel.TimeUpPanel);
            Disable(panel.ShowResult);
            Disable(panel.PauseMenu);
            Disable(panel.StarPanel);
            Disable(panel.NotConnectPanel);
            Disable(panel.LoadingPanel);
            Disable(panel.NotRecordPanel );
            Disable(panel.termAndCondition);
        }
        else if(nowPopupPage==PopupPage.Settings) {
            Enable(panel.SettingPanel);
            Disable(panel.HowToPlayPanel);
            Disable(panel.ScoreTutorPanel);
            Disable(panel.ComboTutorPanel);
            Disable(panel.TimeTutorPanel);
            Disable(panel.PowerTutorPanel);
            Disable(panel.InviteTutorPanel);
            Disable(panel.TutorBG);
            Disable(panel.MainMenuPanel);
            Disable(panel.termAndCondition);
        }
        else if(nowPopupPage==PopupPage.HowToPlay) {
            Enable(panel.TutorBG);
            Enable(panel.HowToPlayPanel);
            Enable(panel.SettingPanel);
            Disable(panel.ScoreTutorPanel);
            Disable(panel.ComboTutorPanel);
            Disable(panel.TimeTutorPanel);
            Disable(panel.PowerTutorPanel);
            Disable(panel.InviteTutorPanel);
            Disable(panel.MainMenuPanel);
            Disable(panel.termAndCondition);
        }
        else if(nowPopupPage==PopupPage.ScoreTutor) {
            Enable(panel.SettingPanel);
            Enable(panel.TutorBG);
            Enable(panel.ScoreTutorPanel);
            Disable(panel.HowToPlayPanel);
            Disable(panel.ComboTutorPanel);
            Disable(panel.TimeTutorPanel);
            Disable(panel.PowerTutorPanel);
            Disable(panel.InviteTutorPanel);
            Disable(panel.MainMenuPanel);
            Disable(panel.termAndCondition);
        }
        else if(nowPopupPage==PopupPage.ComboTutor) {
            Enable(panel.SettingPanel);
            Enable(panel.TutorBG);
            Enable(panel.ComboTutorPanel);
            Disable(panel.HowToPlayPanel);
            Disable(panel.ScoreTutorPanel);
            Disable(panel.TimeTutorPanel);
            Disable(panel.PowerTutorPanel);
            Disable(panel.InviteTutorPanel);
            Disable(panel.MainMenuPanel);
            Disable(panel.termAndCondition);
        }
        else if(nowPopupPage==PopupPage.TimeTutor) {
            Enable(panel.SettingPanel);
            Enable(panel.TutorBG);
            Enable(panel.TimeTutorPanel);
            Disable(panel.HowToPlayPanel);
            Disable(panel.ScoreTutorPanel);
            Disable(panel.ComboTutorPanel);
            Disable(panel.PowerTutorPanel);
            Disable(panel.InviteTutorPanel);
            Disable(panel.MainMenuPanel);
            Disable(panel.termAndCondition);
        }
        else if(nowPopupPage==PopupPage.PowerTutor) {
            Enable(panel.SettingPanel);
            Enable(panel.TutorBG);
            Enable(panel.PowerTutorPanel);
            Disable(panel.HowToPlayPanel);
            Disable(panel.ScoreTutorPanel);
            Disable(panel.ComboTutorPanel);
            Disable(panel.TimeTutorPanel);
            Disable(panel.InviteTutorPanel);
            Disable(panel.MainMenuPanel);
            Disable(panel.termAndCondition);
        }
        else if(nowPopupPage==PopupPage.InviteTutor) {
            Enable(panel.SettingPanel);
            Enable(panel.TutorBG);
            Enable(panel.InviteTutorPanel);
            Disable(panel.HowToPlayPanel);
            Disable(panel.ScoreTutorPanel);
            Disable(panel.ComboTutorPanel);
            Disable(panel.TimeTutorPanel);
            Disable(panel.PowerTutorPanel);
            Disable(panel.MainMenuPanel);
            Disable(panel.termAndCondition);
        }
        else if(nowPopupPage==PopupPage.TimeUp) {
            Enable(panel.TimeUpPanel);
        }
        else if(nowPopupPage==PopupPage.Result) {
            ((UILabel)panel.playerScoreText.GetComponent(typeof(UILabel))).text = gameManager.gameStatus.playerScore.ToString("D5");
            Disable(panel.TimeUpPanel);
            panel.moveClickBTScript.StopTween();
            Disable(panel.beforeResultPanel);
            Disable(panel.rightBeforeResultPanel);
            Enable(panel.ShowResult);
        }
        else if(nowPopupPage==PopupPage.Pause) {
            Disable(panel.StarPanel);
            Enable(panel.PauseMenu);
        }
        else if(nowPopupPage==PopupPage.Star) {
            // Star and NotConnect popups also request an arrow update.
            Enable(panel.StarPanel);
            checkButton = true;
        }
        else if(nowPopupPage==PopupPage.NotConnect) {
            Enable(panel.NotConnectPanel);
            checkButton = true;
        }
        else if(nowPopupPage==PopupPage.Loading) {
            // Loading hides every other popup, as None does, then shows the loading panel.
            Disable(panel.SettingPanel);
            Disable(panel.HowToPlayPanel);
            Disable(panel.ScoreTutorPanel);
            Disable(panel.ComboTutorPanel);
            Disable(panel.TimeTutorPanel);
            Disable(panel.PowerTutorPanel);
            Disable(panel.InviteTutorPanel);
            Disable(panel.TutorBG);
            Disable(panel.TimeUpPanel);
            Disable(panel.ShowResult);
            Disable(panel.PauseMenu);
            Disable(panel.StarPanel);
            Disable(panel.NotConnectPanel);
            Disable(panel.NotRecordPanel );
            Disable(panel.termAndCondition);
            Enable(panel.LoadingPanel);
        }
		else if (nowPopupPage==PopupPage.NotRecord) {
			Disable(panel.ShowResult);
            Enable(panel.NotRecordPanel);
			
		}
        else if(nowPopupPage==PopupPage.Term) {
            // Terms hides settings, shows the text and resets the drag panel to its start when its
            // transform is set.
            Disable(panel.SettingPanel);
            Enable(panel.termAndCondition);
            if(termDragable.mTrans != null) {
                termDragable.UpdateScrollbars(true);
                termDragable.ResetPosition();
            }
        }
        else if(nowPopupPage==PopupPage.TimeUp+8) {
            Disable(panel.TimeUpPanel);
            Enable(panel.beforeResultPanel);
            Enable(panel.rightBeforeResultPanel);
            panel.moveClickBTScript.StartTween();
            button.GamePlayPanel[0].SetActiveRecursively(false);
        }
        
        // The fade-in must finish before buttonAction is cleared, so presses during the fade are
        // ignored.
        yield return StartCoroutine(Fade.FadeAnimation(5,false));
        buttonAction = false;
    }
    
    /// <summary>
    /// Sets the sprite on the button's first child from soundOn: nameTexture1 when on, nameTexture2
    /// when off.
    /// </summary>
    public virtual void SwapSoundButton(GameObject gameObj, string nameTexture1, string nameTexture2) {
        UISprite setting = ((UISprite)gameObj.transform.GetChild(0).GetComponent(typeof(UISprite)));
        
        if(SoundManager.soundOn)
            setting.spriteName = nameTexture1;
        else
            setting.spriteName = nameTexture2;
    }
    
    /// <summary>
    /// Activates the object and its children, then refreshes its UIPanel when it has one so its
    /// widgets redraw.
    /// </summary>
    public virtual void Enable(GameObject Panel) {
        Panel.SetActiveRecursively(true);
        if((UIPanel)Panel.GetComponent(typeof(UIPanel))!=null)
            ((UIPanel)Panel.GetComponent(typeof(UIPanel))).Refresh();
    }
    
    /// <summary>
    /// Deactivates the object and its children.
    /// </summary>
    public virtual void Disable(GameObject Panel) {
        Panel.SetActiveRecursively(false);
    }
    /// <summary>
    /// Maps a slot on the current invite page to the full invite list: with profilePerPage 10, slot
    /// 3 on page 2 is entry 23. The id is coerced to a string when it is not one already, logged,
    /// and handed to loadData.InviteFriend.
    /// </summary>
    public virtual void InviteFriend(int index) {

        int realIndex = index+((rankingLoader.currentIndex) * rankingLoader.profilePerPage);
        object id = SocialHelper.invite[realIndex].id;
        if(!(id is string))
            id = Boo.Lang.Runtime.RuntimeServices.Coerce(id, typeof(string));
        string to = (string)id;
        Debug.Log(to);
        loadData.InviteFriend(to);
        
    }
    /// <summary>
    /// Lights one icon per energy point: with energy 3 and five icons, icons 0 to 2 show power-1
    /// and 3 to 4 power-0. Because nowEnegy starts at 0, energy 0 on the first call changes no
    /// sprite.
    /// </summary>
    public virtual void CheckplayerEnegy(){
        if(nowEnegy != loadData.playerEnegy) {
            nowEnegy = loadData.playerEnegy;
            for(int count = 0; count < player.enegySprite.Length; count++) {
                if(loadData.playerEnegy>count){
                player.enegySprite[count].spriteName = "power-1";
                }
                else {
                    player.enegySprite[count].spriteName = "power-0";
                }
            }
        }
    }
    /// <summary>
    /// Steps before play: bs0_nextButton goes from step 00 to 01, bs_nextButton shows only step 02;
    /// either skip button or play fades and enters gameplay, and the four category buttons call
    /// MoveToBrowser with 1 to 4 without changing page. Unlike UseButton, it does not check
    /// buttonAction.
    /// </summary>
    public virtual IEnumerator BeforeStartButtonClick (GameObject cButton){
		if(cButton == button.bs0_nextButton){
			Disable(panel.bs_tutorial00);
			Enable(panel.bs_tutorial01);
			Disable(panel.bs_tutorial02);
		}
		else if(cButton == button.bs_nextButton){
			Disable(panel.bs_tutorial00);
			Disable(panel.bs_tutorial01);
			Enable(panel.bs_tutorial02);
		}
		else if (cButton == button.bs_skipButton ||cButton == button.bs0_skipButton) {
			yield return StartCoroutine (Fade.FadeAnimation (2, true));
			ChangeUI ((int)MainPage.GamePlay, (int)PopupPage.None);
		}
		else if (cButton == button.bs_playButton) {
			yield return StartCoroutine (Fade.FadeAnimation (2, true));
				
			ChangeUI ((int)MainPage.GamePlay, (int)PopupPage.None);
		}
		else if (cButton == button.bs_BussinessBT){
			gameManager.MoveToBrowser (1);
		}
		else if (cButton == button.bs_EducationBT){
			gameManager.MoveToBrowser (2);
		}
		else if (cButton == button.bs_EntertainmentBT){
			gameManager.MoveToBrowser (3);
		}
		else if (cButton == button.bs_LargeBT){
			gameManager.MoveToBrowser (4);
		}
	}            
		
		
	/// <summary>
	/// Forwards only presses of sharedScoreButton to ShareScore.
	/// </summary>
	public virtual void ShareScoreButton (GameObject cButton){
		if(cButton == button.sharedScoreButton){
			ShareScore();
		}
	}
	/// <summary>
	/// Looks up the object named GameManager on each call instead of using the field, then opens
	/// the share dialog with the score and logs it.
	/// </summary>
	public virtual void ShareScore(){
		GameManager gameManager = ((GameManager)(GameObject.Find("GameManager").GetComponent(typeof(GameManager))));
		SocialManager.ShowShareDialog(gameManager.gameStatus.playerScore);
		Debug.Log("Share score " + gameManager.gameStatus.playerScore);
	}
}
