/*
 * Dialog controller: Escape or OnHide returns to the main screen, OnShow logs a screen view, and
 * OnClick opens the settings screen over this dialog.
 */
using UnityEngine;

public class AboutDialog : MonoBehaviour {

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.OnHide();
        }
    }

	public void OnShow()
	{
		GoogleUniversalAnalytics.Instance.sendAppScreenHit("AboutDialog");
	}

	public void OnHide()
	{
		pelsara_PanelManager.ShowScreen("MainScreen", "all", false, false, false, false);
	}

    public void OnClick()
    {
        pelsara_PanelManager.ShowScreen("SettingsScreen", "AboutDialog", false, false, false, false);
    }
}
