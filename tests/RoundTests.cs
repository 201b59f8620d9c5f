/*
 * Plays rounds of the falling-projector game reached through ToMenu and StartRound. Projectors are
 * caught by touching lanes, and the tests check score, combo, timer, pause, bonus and the steps
 * that lead to the result. Catch touches a lane and waits long enough for the catch to resolve,
 * then returns the score. ToResult plays one catch, forces the timer near zero and skips to the
 * result panel for the score submission tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests : World
{
    int Catch(int lane)
    {
        TouchLane(lane);
        Do("wait 1.2");
        return Game.gameStatus.playerScore;
    }

    [Fact]
    public void RoundScoresTimesOutAndShowsTheResult()
    {
        ToMenu();
        StartRound();
        Do("wait 1.5");
        // Catches score 5, 5 and then 10, making totals of 5, 10 and 20, because the third catch
        // comes with a combo of 2.
        Assert.Equal(5, Catch(FirstProjector()));
        Assert.Equal(10, Catch(FirstProjector()));
        Assert.Equal(2, Game.comboCount);
        Do("wait 0.5");
        Assert.Equal(3, GameObject.Find("ComboBar").transform.localPosition.x, 1);
        Assert.Equal(20, Catch(FirstProjector()));
        string shown = Show();
        // About five seconds into the round the timer reads 00:5x and the time bar is no longer
        // full.
        Assert.Matches(@"Timer: 00:5\d", shown);
        Assert.True(GameObject.Find("TimeBar").GetComponent<UIFilledSprite>().fillAmount < 1);

        Assert.Contains("Sound: warning", Do("wait 52"));
        shown = Do("wait 2", "show");
        Assert.Contains("[TimeUpPanel]", shown);
        Assert.DoesNotContain("Projector ", shown);
        shown = Do("wait 2", "show");
        Assert.Contains("[BeforeResultPanel]", shown);
        // After time is up the podium winks the education floor, and touching lane 2 opens that
        // product's page.
        Assert.Contains("Podium Floor2 (education) winking", shown);
        Vector3 clickMe = GameObject.Find("ClickMe").transform.localPosition;
        Do("wait 1");
        Assert.NotEqual(clickMe.x, GameObject.Find("ClickMe").transform.localPosition.x);
        Assert.Contains("OpenURL http://www.projectors.example/page/projector2_education.html", TouchLane(2));
        int score = Game.gameStatus.playerScore;
        shown = Do("click SkipButton", "wait 1", "show");
        Assert.Contains("[ResultPanel]", shown);
        // The result shows the score padded to five digits, so 20 would read 00020.
        Assert.Contains("ResultScore: " + score.ToString("D5"), shown);
    }

    [Fact]
    public void EachCatchScoresByTheComboItMakes()
    {
        ToMenu();
        StartRound();
        // With comboTimer kept at 1, a catch worth 5 at combo 0 or 1 is worth 10 at 2 to 4, 15 at
        // 5 to 8 and 20 at 9 or more. Letting comboTimer run to 0 resets the combo and the catch
        // is worth 5 again.
        foreach ((int combo, int points) in new[] { (0, 5), (1, 5), (2, 10), (4, 10), (5, 15), (8, 15), (9, 20), (13, 20) })
        {
            Game.comboCount = combo;
            Game.comboTimer = 1;
            Do("wait 0.02");
            Assert.Equal(points, Game.totalPlayerScoreNow);
        }
        Game.comboTimer = 0;
        Do("wait 0.02");
        Assert.Equal(0, Game.comboCount);
        Assert.Equal(5, Game.totalPlayerScoreNow);
    }

    [Fact]
    public void WrongLaneTakesTwoAndEndsTheCombo()
    {
        ToMenu();
        StartRound();
        Do("wait 1.5");
        Catch(FirstProjector());
        Assert.Equal(10, Catch(FirstProjector()));
        // FirstProjector() % 4 + 1 always picks a different lane from 1 to 4: lane 4 maps to 1 and
        // lane 2 to 3.
        int wrong = FirstProjector() % 4 + 1;
        Assert.Contains("Sound: wrong", TouchLane(wrong) + Do("wait 1.2"));
        // A wrong lane takes 2 points (10 becomes 8) and ends the combo; from a score of 1 it
        // stops at 0, never going below.
        Assert.Equal(8, Game.gameStatus.playerScore);
        Assert.Equal(0, Game.comboCount);
        Game.gameStatus.playerScore = 1;
        Catch(FirstProjector() % 4 + 1);
        Assert.Equal(0, Game.gameStatus.playerScore);
    }

    [Fact]
    public void AnOwedBonusDropsOneBonusProjector()
    {
        // An invite from Alice to a friend who then registers leaves Alice owed a bonus. The first
        // projector is then index 5, no later one is, and the flag is cleared locally and on the
        // server.
        Post("/invite/send", "sender", Alice, "receiver", Bob);
        Players(Bob);
        ToMenu();
        Assert.True(LoadData.playerGetBonus);
        StartRound();
        Do("wait 1.5");
        Assert.Equal(5, FirstProjector());
        Assert.Contains("Bonus", Log);
        Assert.False(LoadData.playerGetBonus);
        Assert.DoesNotContain(Game.projectorList.Skip(1), p => p.projectorObject.GetComponent<ProjectorFalling>().projectorIndex == 5);
        Assert.Contains("\"data\":\"false\"", Post("/projector/getbonus", "fbid", Alice));
    }

    [Fact]
    public void PauseStopsTheRoundUntilResumedRetriedOrQuit()
    {
        ToMenu();
        StartRound();
        Do("wait 2");
        Assert.Contains("[PausePanel]", Do("click PauseButton", "wait 1", "show"));
        // While paused, neither the game timer nor the falling projector changes; after resuming
        // the timer runs down again.
        float timer = Game.gameTimer;
        Vector3 falling = Game.projectorList[0].projectorObject.transform.position;
        Do("wait 2");
        Assert.Equal(timer, Game.gameTimer);
        Assert.Equal(falling.y, Game.projectorList[0].projectorObject.transform.position.y);
        Assert.DoesNotContain("[PausePanel]", Do("click ResumeButton", "wait 1", "show"));
        Assert.True(Game.gameTimer < timer);

        Do("click PauseButton", "wait 1", "click RetryButton", "wait 1");
        // Retry spends energy like a new round: 5, minus one for the first start, minus one for
        // the retry, leaves 3. It also resets the timer near its start and unpauses.
        Assert.Equal(3, LoadData.playerEnegy);
        Assert.True(Game.gameTimer > 58.5f);
        Assert.False(PanelController.pauseGame);

        // With no energy, Retry opens the star popup and spends nothing; closing the popup goes
        // back to the pause panel.
        LoadData.playerEnegy = 0;
        string shown = Do("click PauseButton", "wait 1", "click RetryButton", "wait 1", "show");
        Assert.Contains("[StarPanel]", shown);
        Assert.Equal(0, LoadData.playerEnegy);
        Assert.Contains("[PausePanel]", Do("click StarCloseButton", "wait 1", "show"));

        Assert.Contains("[LoadingPanel]", Do("click QuitButton", "show"));
        Do("wait 2");
        Assert.Contains("[TitlePanel]", Show());
    }

    [Fact]
    public void PauseIsRefusedOnceTimeIsUp()
    {
        ToMenu();
        StartRound();
        Game.gameTimer = 0.5f;
        Do("wait 1");
        // Once TimeUp is set, PauseButton opens no pause panel and pauseGame stays false.
        Assert.True(Game.gameStatus.TimeUp);
        string shown = Do("click PauseButton", "wait 0.5", "show");
        Assert.Contains("[TimeUpPanel]", shown);
        Assert.DoesNotContain("[PausePanel]", shown);
        Assert.False(PanelController.pauseGame);
    }

    void ToResult()
    {
        ToMenu();
        StartRound();
        Do("wait 1.5");
        Catch(FirstProjector());
        Game.gameTimer = 0.5f;
        Do("wait 3.5", "click SkipButton", "wait 1");
    }

    [Fact]
    public void ResultSubmitsTheScoreAndTheRankingsShowIt()
    {
        ToResult();
        int score = Game.gameStatus.playerScore;
        Assert.Contains("Facebook feed dialog: ", Do("click ShareButton"));
        Assert.Contains("I just got " + score + " score", Log);
        // ResultOKButton shows the loading panel and submits the score. After returning to the
        // title and menu, that score is in rank 1.
        Assert.Contains("[LoadingPanel]", Do("click ResultOKButton", "show"));
        Assert.Contains("\"amount\":\"" + score + "\"", Post("/leaderboard/get", "limit", "0"));
        Do("wait 3", "click TitleButton", "wait 1");
        Assert.Contains("RankList/Rank1/Score: " + score, Show());
    }

    [Fact]
    public void OfflineResultShowsNotConnect()
    {
        ToResult();
        // Offline, ResultOKButton shows NotConnect and the leaderboard amount stays 0.
        string shown = Do("offline", "click ResultOKButton", "wait 1", "show");
        Assert.Contains("[NotConnectPanel]", shown);
        Assert.Contains("\"amount\":\"0\"", Post("/leaderboard/get", "limit", "0"));
        Assert.Contains("[TitlePanel]", Do("click NotConnectButton", "wait 1", "show"));
    }
}
