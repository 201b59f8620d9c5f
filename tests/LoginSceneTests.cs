/*
 * Drives the login scene through the shared World base and checks the results in three places: the
 * log, the text dump returned by Show, and the local server's leaderboard and storage replies. The
 * tests cover startup, a normal login, offline, server-down and refused logins, and saving and
 * loading the cloud profile. Requests finish inside coroutines, so each test runs a short "wait"
 * through Do before it reads their effects.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LoginSceneTests : World
{
    [Fact]
    public void StartWakesTheManagersAndShowsTheLoginPanel()
    {
        Assert.Equal("http://127.0.0.1:18080", DataManager.app.serverURL);
        Assert.Contains("Facebook init", Log);
        Assert.Contains("Chartboost caching an interstitial", Log);
        string shown = Show();
        Assert.Contains("[LoginPanel]", shown);
        Assert.Contains("button LoginButton", shown);
        Assert.DoesNotContain("[Popup]", shown);
    }

    [Fact]
    public void LogInFetchesEverythingAndLoadsTheGameScene()
    {
        // Bob is registered and given a score of 40 before Alice logs in, so the friend ranking
        // has two entries with Bob ahead.
        Players(Bob);
        Post("/leaderboard/submit", "fbid", Bob, "amount", "40");
        LogIn();
        // With limit 0 the reply contains Alice's id, so logging in alone put her on the
        // leaderboard.
        Assert.Contains("\"id\":\"" + Alice + "\"", Post("/leaderboard/get", "limit", "0"));
        Assert.Contains("<enegy>5</enegy>", Post("/storage/load", "fbid", Alice));
        Assert.Equal(new[] { Bob, Alice }, SocialHelper.topFriend.ConvertAll(u => (string)u.id));
        Assert.Equal(2, SocialHelper.topWorld.Count);
        Assert.Equal(23, SocialHelper.invite.Count);
        Assert.Equal(25, LoadData.profilePicture.Count);
        Assert.Equal("blank", ((Texture2D)LoadData.profilePicture[1]).name);
        // Bob's picture is written under img as a png named after his id, while slot 1 of
        // profilePicture holds the texture named blank.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "img", Bob + ".png")));
        Assert.Equal(5, LoadData.playerEnegy);
        Assert.Contains("[TitlePanel]", Show());
    }

    [Fact]
    public void OfflineLoginShowsThePopupWhichCloses()
    {
        // Do runs its steps in order, so going offline before the click makes this login fail and
        // raise the popup within the one-second wait.
        string shown = Do("offline", "click LoginButton", "wait 1", "show");
        Assert.Contains("[Popup]", shown);
        Assert.Contains("[LoginPanel]", shown);
        Assert.DoesNotContain("[Popup]", Do("click ClosePopupButton", "show"));
        // With no PanelController the game scene was never loaded; going back online and logging
        // in shows the failed attempt left the scene usable.
        Assert.Null(GameObject.Find("PanelController"));
        Do("online");
        LogIn();
    }

    [Fact]
    public void LogInWithTheServerDownStillLoadsTheGameAndKeepsTheStoredProfile()
    {
        // The profile is stored with energy 3 before the server stops, so the later checks can
        // tell whether the offline login overwrote it.
        SavedEnergy(3, 0);
        server.Stop();
        LogIn();
        Assert.Empty(SocialHelper.topFriend);
        server.Start();
        Do("wait 61");
        // Locally the energy now reads 1, yet the server copy below still says 3: nothing from the
        // offline session was saved over it.
        Assert.Equal(1, LoadData.playerEnegy);
        Assert.Contains("<enegy>3</enegy>", Post("/storage/load", "fbid", Alice));
    }

    [Fact]
    public void RefusedLoginNeverReachesTheGameScene()
    {
        // While this flag is set the login is refused, so the scene stays on the loading panel,
        // meId stays null and no leaderboard entry is made.
        Prime31.FacebookAndroid.refuseLogin = true;
        string shown = Do("click LoginButton", "wait 2", "show");
        Assert.Contains("[LoadingPanel]", shown);
        Assert.Null(GameObject.Find("PanelController"));
        Assert.Null(SocialManager.meId);
        Assert.DoesNotContain(Alice, Post("/leaderboard/get", "limit", "0"));
    }

    [Fact]
    public void CloudProfileIsSeededSavedLoadedAndReset()
    {
        DataManager.fbId = Alice;
        DataManager.LoadProfile();
        Do("wait 0.1");
        Assert.True(DataManager.loadedFromCloud);
        // The first load finds no cloud record and seeds one, whose data ends with the profile end
        // marker.
        Assert.EndsWith("[End of ProEngine Profile]\"}", Post("/storage/load", "fbid", Alice));

        DataManager.player.enegy = 2;
        DataManager.SaveProfile();
        // Setting 5 locally after saving 2 shows that the next load replaces local state with the
        // cloud copy.
        DataManager.player.enegy = 5;
        DataManager.LoadProfile();
        Do("wait 0.1");
        Assert.Equal(2, DataManager.player.enegy);

        DataManager.ResetProfile();
        // ResetProfile empties storage at once (no rows); within 0.1 seconds a new save writes the
        // current energy, 2, back.
        Assert.Contains("\"num_rows\":0", Post("/storage/load", "fbid", Alice));
        Do("wait 0.1");
        Assert.Contains("<enegy>2</enegy>", Post("/storage/load", "fbid", Alice));
    }

    [Fact]
    public void OnlyTheFirstOfTheStoredProfilesIsLoaded()
    {
        string profile = "<PlayerProfile><enegy>{0}</enegy><lastTime>0</lastTime></PlayerProfile>[End of ProEngine Profile]";
        // Two profiles are stored back to back, each closed by the end marker; loading gives
        // energy 3, so only the first is read.
        Post("/storage/save", "fbid", Alice, "data", string.Format(profile, 3) + string.Format(profile, 4));
        DataManager.fbId = Alice;
        DataManager.LoadProfile();
        Do("wait 0.1");
        Assert.Equal(3, DataManager.player.enegy);
    }
}
