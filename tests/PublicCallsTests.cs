/*
 * Calls the static social, ad, stats, push, text and leaderboard helpers directly, without going
 * through the UI. Answer is a callable that records what these helpers pass to the Boo callbacks
 * they accept. Helpers that reach the server answer later, so each test waits briefly with Do
 * before it reads the recorded arguments or static state.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PublicCallsTests : World
{
    /// <summary>
    /// Answer keeps only the arguments of its latest call and counts how many calls it had; it
    /// always returns null.
    /// </summary>
    class Answer : Boo.Lang.ICallable
    {
        public object[] args;
        public int calls;
        public object Call(object[] args) { calls++; this.args = args; return null; }
    }

    /// <summary>
    /// Called hands a new Answer to the call and returns it, so the test can read it after the
    /// asynchronous reply arrives.
    /// </summary>
    static Answer Called(System.Action<Answer> call)
    {
        Answer answer = new Answer();
        call(answer);
        return answer;
    }

    [Fact]
    public void GiftsAreSentOnceADayReceivedAndAccepted()
    {
        SocialManager.meId = Alice;
        Answer sent = Called(a => SocialHelper.SendGift(a, Bob));
        Answer again = Called(a => SocialHelper.SendGift(a, Bob));
        Do("wait 0.1");
        // The first gift reports true and 0. A second gift to the same friend reports false and
        // the seconds left, which must be close to a full day (86400).
        Assert.Equal(new object[] { true, 0 }, sent.args);
        Assert.Equal(false, again.args[0]);
        Assert.InRange((int)again.args[1], 86000, 86400);

        SocialManager.meId = Bob;
        // As Bob, the one gift from Alice is listed. Accepting its id succeeds, an unknown id
        // answers false, and a fresh fetch comes back empty.
        Answer got = Called(a => SocialHelper.GetGift(a));
        Do("wait 0.1");
        Assert.NotNull(got.args);
        Assert.Equal(Alice, Assert.Single(SocialHelper.gift).sender);
        Answer accepted = Called(a => SocialHelper.AcceptGift(a, (string)SocialHelper.gift[0].id));
        Answer unknown = Called(a => SocialHelper.AcceptGift(a, "999"));
        Do("wait 0.1");
        Assert.Equal(new object[] { true, 0 }, accepted.args);
        Assert.Equal(new object[] { false, 0 }, unknown.args);
        SocialHelper.GetGift(new Answer());
        Do("wait 0.1");
        Assert.Empty(SocialHelper.gift);

        Do("offline");
        Answer failed = Called(a => SocialHelper.GetGift(a));
        Answer refused = Called(a => SocialHelper.SendGift(a, Carol));
        Do("wait 0.1");
        // When offline, GetGift still calls back and SendGift answers false.
        Assert.NotNull(failed.args);
        Assert.Equal(new object[] { false, 0 }, refused.args);
    }

    [Fact]
    public void FacebookPostsOnlyWhileConnected()
    {
        // Before login the post returns false and no dialog or post is logged; only the init line
        // mentions Facebook.
        Assert.False(SocialManager.PostAchievement(1));
        SocialManager.ShowShareDialog(7);
        Assert.False(SocialManager.SendRequest(Bob, "Come and play", new Answer()));
        Assert.DoesNotContain("Facebook", Do("wait 0.1").Replace("Facebook init", ""));

        LogIn();
        int start = Log.Length;
        SocialManager.PostStartGame();
        // PostStartGame is called twice but makes only one wall post, under the id Alice_post.
        SocialManager.PostStartGame();
        string posted = Log.Substring(start) + Do("wait 0.1");
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(posted, "Facebook wall post: I have started playing"));
        Assert.Contains(Alice + "_post", posted);
        Assert.True(SocialManager.PostAchievement(1));
        Assert.Contains("I have completed Master of Corn achievement", Log);
        SocialManager.ShowShareDialog(7);
        Assert.Contains("Facebook feed dialog: link=https://brand.example/page", Log);
        Assert.Contains("I just got 7 score", Log);
        Do("wait 0.1");
        Answer requested = new Answer();
        SocialManager.SendRequest(Bob, "Come and play", requested);
        Assert.Contains("Facebook apprequests dialog: message=Come and play, to=" + Bob, Log);
        Do("wait 0.1");
        // The request callback runs once and gets the dialog result, which names Bob as recipient.
        Assert.Equal(1, requested.calls);
        Assert.Contains("to=" + Bob, (string)requested.args[0]);
        Do("offline");
        Assert.False(SocialManager.PostAchievement(1));
    }

    [Fact]
    public void AdsFollowTheScreenTheRemoveAdKeyAndTheCache()
    {
        // A width of 800 gives the phone banner and 1000 the tablet banner. HideAd clears the
        // banner, and with RemoveAd set to 1 ShowAd shows none.
        Screen.width = 800;
        AdManager.ShowAd();
        Assert.Equal(AdMobAndroidAd.phone320x50, AdMobAndroid.banner);
        Screen.width = 1000;
        AdManager.ShowAd();
        Assert.Equal(AdMobAndroidAd.tablet728x90, AdMobAndroid.banner);
        AdManager.HideAd();
        Assert.Null(AdMobAndroid.banner);
        PlayerPrefs.SetInt("RemoveAd", 1);
        AdManager.ShowAd();
        Assert.Null(AdMobAndroid.banner);

        Do("wait 0.1");
        // The first interstitial comes from the Chartboost cache. Once that cache is used, the
        // second comes from AdMob, and the cache is filled again within 0.1 seconds.
        AdManager.ShowInterstitial();
        Assert.Contains("Chartboost interstitial shown", Log);
        Assert.DoesNotContain("AdMob interstitial shown", Log);
        AdManager.ShowInterstitial();
        Assert.Contains("AdMob interstitial shown", Log);
        Assert.True(AdMobAndroid.interstitialRequested);
        Do("wait 0.1");
        Assert.True(ChartboostAndroid.cached);
    }

    [Fact]
    public void StatsSessionsAndEvents()
    {
        StatManager.StartSession();
        Assert.True(FlurryAndroid.sessionStarted);
        StatManager.LogEvent("round-played");
        Assert.Equal(new[] { "round-played" }, FlurryAndroid.events);
        StatManager.EndSession();
        Assert.False(FlurryAndroid.sessionStarted);
    }

    [Fact]
    public void PushRegistersAndLogsTheApid()
    {
        PushManager.Register();
        Assert.Equal("PushManager", AndroidJava.th_co_dralano_push_MainActivity.gameObjectName);
        Assert.Contains("Urban Airship Registered succeeded: APID = apid-00000001", Do("wait 0.1"));
    }

    [Fact]
    public void TextComesInTheCurrentLanguage()
    {
        TextManager.Init();
        Assert.Equal("English", TextManager.GetText("welcome"));
        TextManager.currentLang = "TH";
        Assert.Equal("Thai", TextManager.GetText("welcome"));
    }

    [Fact]
    public void LeaderboardComponentSubmitsAndGetsScores()
    {
        Leaderboard board = new GameObject("Leaderboard").AddComponent<Leaderboard>();
        board.webURL = "http://127.0.0.1:18080";
        // Bob submits 50 and then 20, yet the list shows 50, so a lower later score does not
        // replace a higher one; ordering is by score, Bob before Alice.
        board.StartCoroutine(board.SubmitScore(Alice, "Alice Anderson", 30));
        board.StartCoroutine(board.SubmitScore(Bob, "Bob Brown", 50));
        board.StartCoroutine(board.SubmitScore(Bob, "Bob Brown", 20));
        Answer all = Called(a => board.StartCoroutine(board.GetScores(10, null, a)));
        Do("wait 0.1");
        Assert.NotNull(all.args);
        Assert.Equal(new[] { Bob, Alice }, board.ids);
        Assert.Equal(new[] { "Bob Brown", "Alice Anderson" }, board.names);
        Assert.Equal(new[] { "50", "30" }, board.scores);
        // Passing a list of ids limits the reply to those players, here just Alice.
        board.StartCoroutine(board.GetScores(10, new List<string> { Alice }, new Answer()));
        Do("wait 0.1");
        Assert.Equal(new[] { Alice }, board.ids);

        // If the server can't be reached, an error is logged, the callback still runs and ids ends
        // up empty.
        board.webURL = "http://127.0.0.1:9";
        Answer failed = Called(a => board.StartCoroutine(board.GetScores(10, null, a)));
        Assert.Contains("error: ", Do("wait 0.1"));
        Assert.NotNull(failed.args);
        Assert.Empty(board.ids);
    }

    [Fact]
    public void TestFixtureFetchesTheTopFriends()
    {
        Players(Bob, Carol);
        Post("/leaderboard/submit", "fbid", Carol, "amount", "12");
        // The Test component sets meId and fetches top friends; Carol, with 12, ranks above Bob,
        // who has no score.
        new GameObject("Test").AddComponent<Test>();
        Do("wait 0.1");
        Assert.Equal("1000000001", SocialManager.meId);
        Assert.Equal(new[] { Carol, Bob }, SocialHelper.topFriend.ConvertAll(u => (string)u.id));
    }
}
