using UnityEngine;


public class FirstSceneController : MonoBehaviour {

	public GameObject[] panel;
	
	public GameObject popUp;
	
	public LoadData loadData;
	
	private bool isLogin;
	
	// Use this for initialization
	void Start () {
		EnablePanelIndex(0);

		popUp.SetActiveRecursively(false);
	}

	public void Login () {	
		// Only the first call that starts a login does anything; the offline popup leaves the button free.
		if (!isLogin) {
			if (Application.internetReachability != NetworkReachability.NotReachable) {
				isLogin = true;
				SocialHelper.Login(new CallableAction(loadData.LoginSucceeded));
				
				EnablePanelIndex(1);
			}
			else {
				popUp.SetActiveRecursively(true);
			}
		}
	}
	
	public void ClosePopup () {
		popUp.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Every other panel is turned off, and each panel is refreshed either way so NGUI redraws it.
	/// </summary>
	void EnablePanelIndex(int index) {
		for (int i = 0 ; i < panel.Length ; i++) {
			if (i == index) {
				panel[i].SetActiveRecursively(true);
				
				panel[i].GetComponent<UIPanel>().Refresh();
			}
			else {
				panel[i].SetActiveRecursively(false);
				
				panel[i].GetComponent<UIPanel>().Refresh();
			}
		}
	}
}
