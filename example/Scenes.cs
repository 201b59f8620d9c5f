// The start's part of Unity: builds scene 0 (login) and scene 1 (game) in code, with the objects,
// components and inspector values that the scripts read. Art is a blank placeholder.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// There are four lanes two world units apart, centred on 0. Lane i's spawn point and its floor
    /// share this x.
    /// </summary>
    public static readonly float[] laneX = { -3, -1, 1, 3 };
    /// <summary>
    /// The floor and spawn heights are in world units. pixelsPerUnit sizes the camera here and
    /// converts world x to screen x in Host.
    /// </summary>
    public const float floorY = -2, spawnY = 2, pixelsPerUnit = 100;

    public static void Register()
    {
        Engine.RegisterScene(0, BuildLogin);
        Engine.RegisterScene(1, BuildGame);
    }

    /// <summary>
    /// A null parent leaves the object at the root. The position is set as localPosition, so x and
    /// y are offsets from the parent.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent == null ? null : parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// The UIPanel component is what Host's Show treats as a panel, and it is where Describe stops
    /// descending.
    /// </summary>
    static GameObject Panel(string name, GameObject parent)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<UIPanel>();
        return go;
    }

    /// <summary>
    /// The button stores only a target object and a function name. Every button built here points
    /// at the controller, the PanelController object or the GameManager object.
    /// </summary>
    static GameObject Button(string name, GameObject parent, GameObject target, string functionName)
    {
        GameObject go = Obj(name, parent);
        UIButtonMessage message = go.AddComponent<UIButtonMessage>();
        message.target = target;
        message.functionName = functionName;
        return go;
    }

    static UILabel Label(string name, GameObject parent, string text)
    {
        UILabel label = Obj(name, parent).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    static UISprite Sprite(GameObject go, string spriteName)
    {
        UISprite sprite = go.AddComponent<UISprite>();
        sprite.spriteName = spriteName;
        return sprite;
    }

    /// <summary>
    /// Each call makes a new 50x50 texture, so the two scenes never share one.
    /// </summary>
    static Texture2D Blank() { return new Texture2D(50, 50) { name = "blank" }; }

    /// <summary>
    /// The managers are created as root objects with no parent. The name of the object LoadData is
    /// told to reset, PanelController, exists only once scene 1 has been built by BuildGame.
    /// </summary>
    static void BuildLogin()
    {
        new GameObject("DataManager").AddComponent<DataManager>();
        new GameObject("SocialManager").AddComponent<SocialManager>();
        new GameObject("SocialHelper").AddComponent<SocialHelper>();
        new GameObject("AdManager").AddComponent<AdManager>();
        new GameObject("PushManager").AddComponent<PushManager>();
        LoadData loadData = new GameObject("LoadData").AddComponent<LoadData>();
        loadData.facebookBlank = Blank();
        loadData.targetResetPanelName = "PanelController";

        // The controller's own object is the parent of all three panels. The login and close
        // buttons target it with the functions Login and ClosePopup.
        GameObject first = Obj("FirstSceneController", null);
        FirstSceneController controller = first.AddComponent<FirstSceneController>();
        GameObject login = Panel("LoginPanel", first);
        Label("Title", login, "Projector Match");
        Button("LoginButton", login, first, "Login");
        GameObject loading = Panel("LoadingPanel", first);
        Label("LoadingText", loading, "Loading...");
        GameObject popUp = Panel("Popup", first);
        Label("PopupText", popUp, "Please connect to the internet");
        Button("ClosePopupButton", popUp, first, "ClosePopup");
        // Only the login and loading panels go into the controller's panel array; the popup is
        // held apart in popUp.
        controller.panel = new[] { login, loading };
        controller.popUp = popUp;
        controller.loadData = loadData;
    }

    /// <summary>
    /// The camera is built first, then the PanelController with its button and panel tables, then
    /// each UI panel under UI Root and the round's world. Last, everything except the title panel
    /// is switched off, so the scene opens on the title.
    /// </summary>
    static void BuildGame()
    {
        GameObject cameraObj = Obj("Main Camera", null);
        cameraObj.transform.localPosition = new Vector3(0, 0, -10);
        Camera camera = cameraObj.AddComponent<Camera>();
        // Orthographic size is half the view height in world units. A 600-pixel screen gives 600 /
        // 100 / 2 = 3, so the view spans y from -3 to 3, which covers floorY -2 and spawnY 2.
        camera.orthographicSize = Screen.height / pixelsPerUnit / 2;

        GameObject pc = Obj("PanelController", null);
        PanelController controller = pc.AddComponent<PanelController>();
        RankingLoader ranking = pc.AddComponent<RankingLoader>();
        // b and p are the controller's own button and panel tables, so every assignment through
        // them below fills the controller's fields.
        ButtonInPanel b = controller.button = new ButtonInPanel();
        PanelObject p = controller.panel = new PanelObject();
        GameObject ui = Obj("UI Root", null);
        // use makes buttons that call UseButton on the PanelController, and before makes buttons
        // that call BeforeStartButtonClick. buttons keeps the order of the names it is given,
        // which matters because these arrays are read by position.
        System.Func<string, GameObject, GameObject> use = (name, parent) => Button(name, parent, pc, "UseButton");
        System.Func<string, GameObject, GameObject> before = (name, parent) => Button(name, parent, pc, "BeforeStartButtonClick");
        System.Func<GameObject, string[], GameObject[]> buttons = (parent, names) => names.Select(n => use(n, parent)).ToArray();

        // The title panel fills the LoginPanel slot. It is the one panel left out of the final
        // deactivation, so it is what the scene shows first.
        p.LoginPanel = Panel("TitlePanel", ui);
        b.LoginPanel = use("TitleButton", p.LoginPanel);

        p.MainMenuPanel = Panel("MenuPanel", ui);
        b.MainMenuPanel = buttons(p.MainMenuPanel, new[] { "PlayButton", "InviteButton", "SettingsButton" });
        GameObject friendTab = use("FriendTab", p.MainMenuPanel), worldTab = use("WorldTab", p.MainMenuPanel);
        Sprite(Obj("Icon", friendTab), "mainmeru-friendvs-v2-bp-1");
        Sprite(Obj("Icon", worldTab), "mainmeru-worldvs-v2-bp-0");
        // The order is friend tab, world tab, next, previous. Index 2, the next button, is the one
        // that gets the next-list sprite and later goes into pageButtonSwapObject.
        b.RankingButton = new[] { friendTab, worldTab, use("RankNextButton", p.MainMenuPanel), use("RankPrevButton", p.MainMenuPanel) };
        Sprite(b.RankingButton[2], "icon-nextlist-bp-0");
        controller.friendWorldLabel = Label("FriendWorldLabel", p.MainMenuPanel, "Friend");
        // The five energy sprites, Energy1 to Energy5, all start with the same sprite name.
        controller.player = new PlayerEnegy { enegySprite = Enumerable.Range(1, 5).Select(i => Sprite(Obj("Energy" + i, p.MainMenuPanel), "power-0")).ToArray() };
        ranking.timeLable = Label("EnergyTimer", p.MainMenuPanel, "");
        GameObject rankList = Obj("RankList", p.MainMenuPanel);
        ranking.rankDragablePanel = rankList.AddComponent<UIDraggablePanel>();
        p.RankProfile = rankList;
        // Ten rank slots are built. TopPicture is created before the object initializer runs, so
        // it is the slot's first child, and GetChild(0) picks it as ProfilePicRankObject.
        for (int i = 1; i <= 10; i++)
        {
            GameObject slot = Obj("Rank" + i, rankList);
            Sprite(Obj("TopPicture", slot), "rank-" + i);
            ranking.RankProfile.Add(new InviteProfile
            {
                ProfileObject = slot,
                ProfileTextObject = Label("Name", slot, "").gameObject,
                ProfilePicObject = Obj("Picture", slot),
                ProfileRankObject = Label("Rank", slot, "").gameObject,
                ProfilePicRankObject = slot.transform.GetChild(0).gameObject,
                ProfileScore = Label("Score", slot, "").gameObject
            });
            // The UITexture goes onto the profile that was just added, which sits at index i - 1
            // because slots start at 1.
            ranking.RankProfile[i - 1].ProfilePicObject.AddComponent<UITexture>();
        }

        p.InvitePanel = Panel("InviteFriendPanel", ui);
        b.InvitePanelButton = buttons(p.InvitePanel, new[] { "InviteBackButton", "InviteNextButton", "InvitePrevButton" });
        Sprite(b.InvitePanelButton[1], "icon-nextlist-bp-0");
        GameObject inviteList = Obj("InviteList", p.InvitePanel);
        ranking.inviteDragablePanel = inviteList.AddComponent<UIDraggablePanel>();
        // The ten invite slots are themselves UseButton buttons. Each holds a Picture child with a
        // UITexture and a Name label, recorded in ranking.ListProfile in the same order.
        b.InviteFriendButton = new GameObject[10];
        for (int i = 1; i <= 10; i++)
        {
            GameObject slot = b.InviteFriendButton[i - 1] = use("Invite" + i, inviteList);
            GameObject picture = Obj("Picture", slot);
            picture.AddComponent<UITexture>();
            ranking.ListProfile.Add(new InviteProfile { ProfileObject = slot, ProfileTextObject = Label("Name", slot, "").gameObject, ProfilePicObject = picture });
        }
        // The rank list's next button and the invite list's next button, both given the same
        // next-list sprite, are paired here.
        p.pageButtonSwapObject = new[] { b.RankingButton[2], b.InvitePanelButton[1] };

        p.SettingPanel = Panel("SettingPanel", ui);
        b.SettingPanel = buttons(p.SettingPanel, new[] { "SoundButton", "HowToPlayButton", "TermsButton", "SettingBackButton" });
        Sprite(Obj("Icon", b.SettingPanel[0]), "setting-on-bp-0");
        p.TutorBG = Panel("TutorBG", ui);
        p.HowToPlayPanel = Panel("HowToPlayPanel", ui);
        Label("HowToPlayText", p.HowToPlayPanel, "Sort each projector into its lane before the time runs out");
        b.HowToPlayPanel = buttons(p.HowToPlayPanel, new[] { "HowToPlayCloseButton", "HowToPlayNextButton" });
        // Every tutorial panel gets close, next and back buttons, except Invite, which has only
        // close and back. So index 1 is Next in four panels but Back in the Invite panel.
        string[] tutorials = { "Score", "Combo", "Time", "Power", "Invite" };
        GameObject[] tutorPanels = tutorials.Select(t => Panel(t + "TutorPanel", ui)).ToArray();
        GameObject[][] tutorButtons = tutorials.Select((t, i) => buttons(tutorPanels[i], t == "Invite"
            ? new[] { t + "TutorCloseButton", t + "TutorBackButton" } : new[] { t + "TutorCloseButton", t + "TutorNextButton", t + "TutorBackButton" })).ToArray();
        // The panels and button arrays are assigned by position in the tutorials array: 0 Score, 1
        // Combo, 2 Time, 3 Power, 4 Invite.
        p.ScoreTutorPanel = tutorPanels[0]; p.ComboTutorPanel = tutorPanels[1]; p.TimeTutorPanel = tutorPanels[2];
        p.PowerTutorPanel = tutorPanels[3]; p.InviteTutorPanel = tutorPanels[4];
        b.ScorePanel = tutorButtons[0]; b.ComboPanel = tutorButtons[1]; b.TimePanel = tutorButtons[2];
        b.PowerPanel = tutorButtons[3]; b.InvitePanel = tutorButtons[4];

        p.termAndCondition = Panel("TermPanel", ui);
        // TermText starts at local y 67, the same value given below as the draggable panel's top.
        GameObject termText = Obj("TermText", p.termAndCondition, 0, 67);
        Label("Terms", termText, "Terms and conditions of the projector game and its prizes");
        controller.termDragable = termText.AddComponent<UIDraggablePanel>();
        controller.termDragable.top = 67;
        controller.termDragable.bottom = 1525;
        // One UIScrollBar serves both as the controller's scrollBar and as the draggable panel's
        // vertical scroll bar.
        controller.scrollBar = controller.termDragable.verticalScrollBar = Obj("TermScrollBar", p.termAndCondition).AddComponent<UIScrollBar>();
        controller.upSprite = use("TermUpButton", p.termAndCondition);
        controller.downSprite = use("TermDownButton", p.termAndCondition);
        b.TermButton = new[] { use("TermCloseButton", p.termAndCondition) };

        // There are three pages. Page one has next and skip, page two adds the four category
        // buttons, and page three has play. All of these call BeforeStartButtonClick, except
        // StartRoundButton, which calls UseButton.
        p.beforeStart = Panel("BeforeStartPanel", ui);
        p.bs_tutorial00 = Obj("Tutorial00", p.beforeStart);
        p.bs_tutorial01 = Obj("Tutorial01", p.beforeStart);
        p.bs_tutorial02 = Obj("Tutorial02", p.beforeStart);
        Label("Page", p.bs_tutorial00, "How to play: 1/3");
        Label("Page", p.bs_tutorial01, "The four categories: 2/3");
        Label("Page", p.bs_tutorial02, "Ready? 3/3");
        b.bs0_nextButton = before("NextButton00", p.bs_tutorial00);
        b.bs0_skipButton = before("SkipButton00", p.bs_tutorial00);
        b.bs_nextButton = before("NextButton01", p.bs_tutorial01);
        b.bs_skipButton = before("SkipButton01", p.bs_tutorial01);
        b.bs_BussinessBT = before("BusinessButton", p.bs_tutorial01);
        b.bs_EducationBT = before("EducationButton", p.bs_tutorial01);
        b.bs_EntertainmentBT = before("EntertainmentButton", p.bs_tutorial01);
        b.bs_LargeBT = before("LargeVenueButton", p.bs_tutorial01);
        b.bs_playButton = before("PlayNowButton", p.bs_tutorial02);
        b.BeforeStart = use("StartRoundButton", p.bs_tutorial02);

        // The round: its interface and its world run only while the gameplay panels are active.
        GameObject playUI = Panel("GamePlayPanel", ui);
        // GameWorld is a root object outside UI Root and has no UIPanel. It is paired with the
        // play interface in GamePlayPanel so both switch together, and Host prints its podiums and
        // projectors separately rather than as a panel.
        GameObject world = Obj("GameWorld", null);
        p.GamePlayPanel = new[] { playUI, world };
        b.GamePlayPanel = new[] { use("PauseButton", playUI) };
        // GameManager and PlayerController share one object, which serves as both gameManagerObj
        // and playerManagerObj. Its AudioSource is separate from the SoundSource object handed to
        // the player.
        GameObject gm = Obj("GameManager", world);
        GameManager game = gm.AddComponent<GameManager>();
        PlayerController player = gm.AddComponent<PlayerController>();
        gm.AddComponent<AudioSource>();
        GameObject sound = Obj("SoundSource", world);
        sound.AddComponent<AudioSource>();
        game.gameStatus = new GameStatus { Timer = 60, speedUpTimer = 20, comboTime = 3 };
        game.panelObject = pc;
        game.beforeTimeOutSound = new AudioClip("warning", 1);
        game.timeOutSound = new AudioClip("time-out", 1.5f);
        player.myCamera = camera;
        player.soundManager = sound;
        player.selectedSound = new AudioClip("select", 0.2f);
        controller.gameManagerObj = controller.playerManagerObj = gm;

        // Each lane i from 0 to 3 gets a spawn point at (laneX[i], spawnY) and a floor at
        // (laneX[i], floorY) tagged StandPoint. The floors' trigger boxes are 1.8 wide while lanes
        // are 2 apart, which leaves a 0.2 gap between neighbouring floors.
        game.standPoint = new GameObject[4];
        game.characterObject = new GameObject[4];
        string[] clips = { "idle", "get-true", "get-false", "not-get", "fall-half", "time-out", "end-game" };
        SpawnProjector spawner = Obj("SpawnProjector", world).AddComponent<SpawnProjector>();
        spawner.spawnProjector = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            spawner.spawnProjector[i] = Obj("Spawn" + (i + 1), spawner.gameObject, laneX[i], spawnY);
            GameObject floor = game.standPoint[i] = Obj("Floor" + (i + 1), world, laneX[i], floorY);
            floor.tag = "StandPoint";
            floor.AddComponent<Renderer>();
            Collider box = floor.AddComponent<Collider>();
            box.size = new Vector3(1.8f, 0.4f, 1);
            box.isTrigger = true;
            // The tower sits 1 unit above its floor and the character 0.5 above it. Both are
            // children, so they move with the floor.
            GameObject tower = Obj("WinkTower", floor, 0, 1);
            tower.AddComponent<Renderer>();
            GameObject character = game.characterObject[i] = Obj("Character", floor, 0, 0.5f);
            SpriteAnimator animator = character.AddComponent<SpriteAnimator>();
            // All seven clips have 4 frames at 8 fps, and only idle loops. The CharacterAnimation
            // fields take the clip names by position in the clips array.
            animator.clips = clips.Select(c => new SpriteAnimator.Clip { name = c, frames = 4, fps = 8, loop = c == "idle" }).ToList();
            CharacterAnimation anim = character.AddComponent<CharacterAnimation>();
            anim.idleAnimationName = clips[0]; anim.getTrueItemAnimationName = clips[1]; anim.getFalseItemAnimationName = clips[2];
            anim.notGetItemAnimationName = clips[3]; anim.projectorFallInHalfAnimationName = clips[4];
            anim.timeOutAnimationName = clips[5]; anim.endGameAnimationName = clips[6];
            StandingFloor stand = floor.AddComponent<StandingFloor>();
            // standIndex is lane + 1, so the lanes read 1 to 4, matching Host's categories array,
            // which skips index 0.
            stand.standIndex = i + 1;
            stand.winkTowerObj = tower;
            stand.characterObj = character;
            stand.endPosZ = -0.5f;
        }
        // The prefab carries the Projector tag that Host uses to find live projectors. Every
        // category gets two textures named kind-1 and kind-2, while the bonus gets a single
        // texture.
        GameObject prefab = new GameObject("Projector", true) { tag = "Projector" };
        prefab.AddComponent<Renderer>();
        prefab.AddComponent<Collider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        ProjectorFalling falling = prefab.AddComponent<ProjectorFalling>();
        System.Func<string, Texture2D[]> art = kind => new[] { new Texture2D(64, 64) { name = kind + "-1" }, new Texture2D(64, 64) { name = kind + "-2" } };
        falling.projectorBusiness = art("business");
        falling.projectorEducation = art("education");
        falling.projectorHome = art("home-entertainment");
        falling.projectorLarge = art("large-venues");
        falling.projectorBonus = new Texture2D(64, 64) { name = "bonus" };
        falling.chooseTrueSound = new AudioClip("right", 0.3f);
        falling.chooseFalseSound = new AudioClip("wrong", 0.3f);
        falling.comboSound = new AudioClip("combo", 0.3f);
        // The spawner has only this one prefab to instantiate.
        spawner.projector = new[] { prefab };
        spawner.fallingSpeed = 40;
        spawner.earlyspeedFalling = 60;

        GameObject gc = Obj("Game Controller", playUI);
        InterfaceController hud = gc.AddComponent<InterfaceController>();
        hud.timeBarFillSprite = Obj("TimeBar", gc);
        hud.timeBarFillSprite.AddComponent<UIFilledSprite>().spriteName = "time-bar";
        hud.timerLabel = Label("Timer", gc, "").gameObject;
        hud.scoreLabel = Label("Score", gc, "").gameObject;
        hud.resultLabel = Label("RoundScore", gc, "").gameObject;
        // The combo bar is placed at (-300, -17.5) under the Game Controller, and its text and
        // background sprites are children, so they move with it.
        hud.comboBar = Obj("ComboBar", gc, -300, -17.5f);
        hud.comboLabel = Obj("ComboText", hud.comboBar);
        Sprite(hud.comboLabel, "nice-text-0");
        hud.comboLabel.AddComponent<TweenScale>();
        hud.comboBG = Obj("ComboBackground", hud.comboBar);
        Sprite(hud.comboBG, "nice-bar");
        GameObject flash = Obj("ComboFlash", gc);
        // The flash sprite starts with alpha 0, which makes it invisible until ComboFlashing
        // changes its colour.
        Sprite(flash, "combo-flash").color = new Color(1, 1, 1, 0);
        hud.comboFlashing = flash.AddComponent<ComboFlashing>();
        hud.comboFlashing.speed = 360;

        p.TimeUpPanel = Panel("TimeUpPanel", ui);
        Label("TimeUpText", p.TimeUpPanel, "Time up!");
        p.beforeResultPanel = Panel("BeforeResultPanel", ui);
        Label("PodiumText", p.beforeResultPanel, "Touch a podium to see its projectors");
        GameObject clickMe = Obj("ClickMe", p.beforeResultPanel);
        p.moveClickBTScript = clickMe.AddComponent<MoveClickBTScript>();
        // The four move positions are 200 apart along x at the same y, from -300 to 300.
        p.moveClickBTScript.move1Pos = new Vector2(-300, -100);
        p.moveClickBTScript.move2Pos = new Vector2(-100, -100);
        p.moveClickBTScript.move3Pos = new Vector2(100, -100);
        p.moveClickBTScript.move4Pos = new Vector2(300, -100);
        p.rightBeforeResultPanel = Panel("SkipPanel", ui);
        // SkipButton targets the GameManager object with Skip, not the PanelController like the
        // other buttons.
        Button("SkipButton", p.rightBeforeResultPanel, gm, "Skip");
        // PodiumHint hangs under GameWorld rather than a panel, so it appears and disappears with
        // the world.
        game.showBeforeResultObj = Obj("PodiumHint", world);
        Label("HintText", game.showBeforeResultObj, "Click me!");

        p.ShowResult = Panel("ResultPanel", ui);
        // The result score label starts at "00000".
        p.playerScoreText = Label("ResultScore", p.ShowResult, "00000").gameObject;
        b.ResultPanel = new[] { use("ResultOKButton", p.ShowResult) };
        b.sharedScoreButton = Button("ShareButton", p.ShowResult, pc, "ShareScoreButton");

        p.PauseMenu = Panel("PausePanel", ui);
        b.PausePanel = buttons(p.PauseMenu, new[] { "ResumeButton", "RetryButton", "QuitButton" });
        p.StarPanel = Panel("StarPanel", ui);
        Label("StarText", p.StarPanel, "Out of energy: wait for it to refill");
        b.StarPanel = new[] { use("StarCloseButton", p.StarPanel) };
        p.NotConnectPanel = Panel("NotConnectPanel", ui);
        Label("NotConnectText", p.NotConnectPanel, "No internet connection");
        b.NotConnectButton = new[] { use("NotConnectButton", p.NotConnectPanel) };
        p.NotRecordPanel = Panel("NotRecordPanel", ui);
        Label("NotRecordText", p.NotRecordPanel, "Your score was not recorded");
        b.NotRecordButton = new[] { use("NotRecordButton", p.NotRecordPanel) };
        p.LoadingPanel = Panel("LoadingPanel", ui);
        Label("LoadingText", p.LoadingPanel, "Loading...");

        ranking.facebookBlank = Blank();
        ranking.panelControllerObject = pc;
        // This switches off every panel except the title, along with GameWorld and the five
        // tutorial panels. SetActiveRecursively turns off all children too, so Describe skips them
        // until a panel is switched back on.
        foreach (GameObject panel in new[] { p.MainMenuPanel, p.InvitePanel, p.SettingPanel, p.TutorBG, p.HowToPlayPanel, p.termAndCondition,
            p.beforeStart, playUI, world, p.TimeUpPanel, p.beforeResultPanel, p.rightBeforeResultPanel, p.ShowResult, p.PauseMenu,
            p.StarPanel, p.NotConnectPanel, p.NotRecordPanel, p.LoadingPanel }.Concat(tutorPanels))
            panel.SetActiveRecursively(false);
    }
}
