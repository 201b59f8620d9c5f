using UnityEngine;
using Xunit;

public class LoginSceneTests : World
{
    [Fact]
    public void StartWakesTheManagersAndShowsTheLoginPanel()
    {
        Assert.Equal("http://127.0.0.1:18080", DataManager.app.serverURL);
        Assert.Contains("Chartboost caching an interstitial", Log);
        string shown = Show();
        Assert.Contains("[LoginPanel]", shown);
        Assert.Contains("button LoginButton", shown);
        Assert.DoesNotContain("[Popup]", shown);
    }
}
