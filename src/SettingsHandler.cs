/*
 * Button handler that opens the settings dialog screen.
 */
using UnityEngine;

public class SettingsHandler : MonoBehaviour {

	public	SettingsHandler() {
	}

	public	void OnClick() {
		pelsara_PanelManager.ShowScreen("SettingsScreen", "SettingsDialog",false,false,false,false);
	}
}
