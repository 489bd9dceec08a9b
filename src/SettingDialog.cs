/*
 * Settings dialog that reports a screen view when shown and returns to the main screen on hide or
 * when Escape is pressed.
 */
using UnityEngine;

public class SettingDialog : MonoBehaviour {


	public	SettingDialog() {
	}

	void Update () {

		// Check if Back was pressed
		if( Input.GetKeyDown( KeyCode.Escape)) {
			OnHide();
		}
	}

	public void OnShow()
	{
		GoogleUniversalAnalytics.Instance.sendAppScreenHit("SettingsDialog");
	}
	
	public	void OnHide() {
		pelsara_PanelManager.ShowScreen("MainScreen", "all",false,false,false,false);
	}
}
