/*
 * Reaches the main menu through ToMenu and checks the menu's parts: the ranking list with its
 * pages and friend/world tabs, energy regained over time, the play flow through the before-start
 * pages, invites, settings and the not-connect and not-record popups. The checks read the text
 * dump from Show or Do("show"). In that dump a line such as "Parent/Child: text" gives a label,
 * "(name)" gives a sprite and "button X" marks a button that is shown. They also read static state
 * on LoadData, SocialHelper and Panels.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : World
{
    /// <summary>
    /// Range(2, 12) yields 2 to 13, giving the twelve ids 1000000002 through 1000000013.
    /// </summary>
    static readonly string[] friends = Enumerable.Range(2, 12).Select(i => (1000000000 + i).ToString()).ToArray();

    void RankedFriends()
    {
        Players(friends);
        // Substring(8) keeps the last two digits, so 1000000002 submits 2 and 1000000013 submits
        // 13, the top friend score.
        foreach (string id in friends) Post("/leaderboard/submit", "fbid", id, "amount", id.Substring(8));
    }

    [Fact]
    public void TitleOpensTheMenuWithTheFriendRanking()
    {
        RankedFriends();
        ToMenu();
        string shown = Show();
        Assert.Contains("[MenuPanel]", shown);
        // The first rank shows a top picture and no rank number, and long names are cut and end in
        // "..."; lower ranks such as 4 show their number.
        Assert.Contains("RankList/Rank1/TopPicture (rank-1)", shown);
        Assert.Contains("RankList/Rank1/Name: Maximiliana Wo...", shown);
        Assert.Contains("RankList/Rank1/Score: 13", shown);
        Assert.DoesNotContain("RankList/Rank1/Rank:", shown);
        Assert.Contains("RankList/Rank4/Rank: 4", shown);
        Assert.Contains("RankList/Rank2/Picture picture", shown);
        Assert.Contains("Energy5 (power-1)", shown);
        // The sprite of RankingButton[2] differs after 0.35 seconds, which shows the arrow is
        // animated.
        string arrow = Panels.button.RankingButton[2].GetComponent<UISprite>().spriteName;
        Do("wait 0.35");
        Assert.NotEqual(arrow, Panels.button.RankingButton[2].GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void RankingTabsAndPagesSwitchTheList()
    {
        RankedFriends();
        ToMenu();
        // After Next the first row reads rank 11 and the Next button is gone, so the second page
        // is the last one and starts at rank 11.
        string shown = Do("click RankNextButton", "wait 0.5", "show");
        Assert.Contains("RankList/Rank1/Rank: 11", shown);
        Assert.Contains("button RankPrevButton", shown);
        Assert.DoesNotContain("button RankNextButton", shown);
        shown = Do("click RankPrevButton", "wait 0.5", "show");
        Assert.Contains("RankList/Rank1/Name: Maximiliana Wo...", shown);
        Assert.DoesNotContain("button RankPrevButton", shown);
        shown = Do("click WorldTab", "wait 0.5", "show");
        Assert.Contains("FriendWorldLabel: World", shown);
        Assert.Contains("WorldTab/Icon (mainmeru-worldvs-v2-bp-1)", shown);
        // Switching to the World tab sets nowScorePage and relabels the list; the world ranking
        // also has a second page and no third.
        Assert.Equal(PanelController.ScorePage.World, Panels.nowScorePage);
        shown = Do("click RankNextButton", "wait 0.5", "show");
        Assert.Contains("button RankPrevButton", shown);
        Assert.DoesNotContain("button RankNextButton", shown);
        Assert.Contains("FriendWorldLabel: Friend", Do("click FriendTab", "wait 0.5", "show"));
    }

    [Fact]
    public void EnergyComesBackForTheTimeAwayAndWhileWaiting()
    {
        // Energy is stored as 3 with a second argument of 70, and after ToMenu it is 4 both in
        // memory and on the server.
        SavedEnergy(3, 70);
        ToMenu();
        Assert.Equal(4, LoadData.playerEnegy);
        Assert.Contains("<enegy>4</enegy>", Post("/storage/load", "fbid", Alice));
        string shown = Show();
        Assert.Contains("Energy4 (power-1)", shown);
        Assert.Contains("Energy5 (power-0)", shown);
        // The countdown must read between 0:40 and 0:50 for the unit that is still coming.
        Assert.Matches(@"EnergyTimer: \+In : 0:(4\d|50)", shown);
        // After 50 more seconds energy is at 5 and the timer line disappears; pressing Play then
        // spends one unit, back to 4, and saves it.
        Do("wait 50");
        Assert.Equal(5, LoadData.playerEnegy);
        Assert.Contains("<enegy>5</enegy>", Post("/storage/load", "fbid", Alice));
        Assert.DoesNotContain("EnergyTimer", Show());
        Do("click PlayButton", "wait 1");
        Assert.Equal(4, LoadData.playerEnegy);
        Assert.Contains("<enegy>4</enegy>", Post("/storage/load", "fbid", Alice));
    }

    [Fact]
    public void PlayWithNoEnergyOpensTheStarPopupAndSpendsNothing()
    {
        SavedEnergy(0, 0);
        ToMenu();
        // With 0 energy no slot shows the power-1 sprite, and Play opens the star popup in place
        // of the before-start pages.
        Assert.DoesNotContain("(power-1)", Show());
        string shown = Do("click PlayButton", "wait 1", "show");
        Assert.Contains("[StarPanel]", shown);
        Assert.DoesNotContain("[BeforeStartPanel]", shown);
        Assert.Equal(0, LoadData.playerEnegy);
        shown = Do("click StarCloseButton", "wait 1", "show");
        Assert.DoesNotContain("[StarPanel]", shown);
        Assert.Contains("[MenuPanel]", shown);
    }

    [Fact]
    public void BeforeStartPagesLeadToTheRound()
    {
        ToMenu();
        Assert.Contains("Tutorial00/Page", Do("click PlayButton", "wait 1", "show"));
        Assert.Contains("Tutorial01/Page", Do("click NextButton00", "show"));
        // Each of the four product buttons logs an OpenURL for its own page before the last
        // tutorial page leads to the round.
        string opened = Do("click BusinessButton", "click EducationButton", "click EntertainmentButton", "click LargeVenueButton");
        Assert.Contains("OpenURL http://www.projectors.example/page/projector1_business.html", opened);
        Assert.Contains("projector2_education.html", opened);
        Assert.Contains("projector3_home-entertainment.html", opened);
        Assert.Contains("projector4_large-venues.html", opened);
        Assert.Contains("Tutorial02/Page", Do("click NextButton01", "show"));
        string shown = Do("click PlayNowButton", "wait 1", "show");
        Assert.Contains("[GamePlayPanel]", shown);
        Assert.DoesNotContain("[BeforeStartPanel]", shown);
    }

    [Fact]
    public void InviteSendsAndReloadsTheListWithoutThatFriend()
    {
        ToMenu();
        string shown = Do("click InviteButton", "wait 1", "show");
        Assert.Contains("InviteList/Invite1/Name: Bob Brown", shown);
        Assert.Contains("InviteList/Invite10/Name: Kanya Jaidee", shown);
        // Inviting the first entry drops Bob from the server's invite list; the list is reloaded,
        // keeps 23 entries and now starts with the next friend.
        Do("click Invite1", "wait 1");
        Assert.DoesNotContain("\"id\":\"" + Bob + "\"", Post("/invite/get", "fbid", Alice, "friends[]", Bob, "friends[]", Carol));
        Assert.Equal(23, SocialHelper.invite.Count);
        Assert.Contains("InviteList/Invite1/Name: Chanida Srisuk", Show());
        Assert.Contains("[MenuPanel]", Do("click InviteBackButton", "wait 1", "show"));
    }

    [Fact]
    public void InviteArrowsOnTheFirstMiddleAndLastPage()
    {
        ToMenu();
        Do("click InviteButton", "wait 1");
        // With 23 invites the three pages hold 10, 10 and 3, so the last page has Invite3 but no
        // Invite5 and shows only the Prev arrow.
        string[] pages = { Show(), Do("click InviteNextButton", "wait 0.5", "show"), Do("click InviteNextButton", "wait 0.5", "show") };
        Assert.Contains("button InviteNextButton", pages[0]);
        Assert.DoesNotContain("button InvitePrevButton", pages[0]);
        Assert.Contains("button InviteNextButton", pages[1]);
        Assert.Contains("button InvitePrevButton", pages[1]);
        Assert.DoesNotContain("button InviteNextButton", pages[2]);
        Assert.Contains("button InvitePrevButton", pages[2]);
        Assert.Contains("InviteList/Invite3/Name: Xavier Roberts", pages[2]);
        Assert.DoesNotContain("Invite5", pages[2]);
    }

    [Fact]
    public void SettingsSwitchSoundAndShowTheTutorialAndTerms()
    {
        ToMenu();
        Do("click SettingsButton", "wait 1");
        // Turning sound off sets the listener volume to 0 and makes PlaySound leave a new source
        // silent; a second click sets the volume back to 1.
        Assert.Contains("SoundButton/Icon (setting-on-bp-1)", Do("click SoundButton", "show"));
        Assert.False(SoundManager.soundOn);
        Assert.Equal(0, AudioListener.volume);
        // The AudioSource is added to the LoadData object only so that PlaySound has a source to
        // use.
        AudioSource source = GameObject.Find("LoadData").AddComponent<AudioSource>();
        SoundController.PlaySound(new AudioClip("test", 1), source);
        Assert.False(source.isPlaying);
        Do("click SoundButton");
        Assert.Equal(1, AudioListener.volume);

        Assert.Contains("[HowToPlayPanel]", Do("click HowToPlayButton", "wait 0.5", "show"));
        // The Next buttons of the five tutorial pages lead to the invite tutorial; its back button
        // returns to PowerTutor, and closing that removes every Tutor panel.
        foreach (string page in new[] { "HowToPlay", "ScoreTutor", "ComboTutor", "TimeTutor", "PowerTutor" })
            Do("click " + page + "NextButton", "wait 0.5");
        Assert.Contains("[InviteTutorPanel]", Show());
        Assert.Contains("[PowerTutorPanel]", Do("click InviteTutorBackButton", "wait 0.5", "show"));
        Assert.DoesNotContain("Tutor", Do("click PowerTutorCloseButton", "wait 0.5", "show"));

        string shown = Do("click TermsButton", "wait 1", "show");
        Assert.Contains("button TermDownButton", shown);
        Assert.DoesNotContain("button TermUpButton", shown);
        // Each press of TermDownButton scrolls the terms further; after five presses the text is
        // at its end, the scroll bar reads 1 and the Down button is gone.
        shown = Do("click TermDownButton", "wait 3", "show");
        Assert.Contains("button TermUpButton", shown);
        Assert.Contains("button TermDownButton", shown);
        Assert.Equal(367, Panels.termDragable.transform.localPosition.y, 0);
        Do("click TermDownButton", "wait 3", "click TermDownButton", "wait 3", "click TermDownButton", "wait 3", "click TermDownButton", "wait 5");
        Assert.Equal(1525, Panels.termDragable.transform.localPosition.y, 0);
        Assert.Equal(1, Panels.scrollBar.mScroll);
        Assert.DoesNotContain("button TermDownButton", Show());
        Assert.Contains("[SettingPanel]", Do("click TermCloseButton", "wait 1", "show"));
        Assert.Contains("[MenuPanel]", Do("click SettingBackButton", "wait 1", "show"));
    }

    [Fact]
    public void NotConnectAndNotRecordReturnToTheTitle()
    {
        ToMenu();
        // Playing while offline shows NotConnect, and its button returns to the title.
        Assert.Contains("[NotConnectPanel]", Do("offline", "click PlayButton", "wait 1", "show"));
        string shown = Do("click NotConnectButton", "wait 1", "show");
        Assert.Contains("[TitlePanel]", shown);
        Assert.DoesNotContain("[NotConnectPanel]", shown);
        // NotRecord is opened directly with ChangeUI; its button also returns to the title.
        Panels.ChangeUI((int)PanelController.MainPage.MenuPage, (int)PanelController.PopupPage.NotRecord);
        Assert.Contains("[NotRecordPanel]", Do("wait 1", "show"));
        shown = Do("click NotRecordButton", "wait 1", "show");
        Assert.Contains("[TitlePanel]", shown);
        Assert.DoesNotContain("[NotRecordPanel]", shown);
    }
}
