/*
 * Error dialog: SetMessage writes into its first child label, OnShow logs a screen view, and
 * Escape or OnHide returns to the main screen.
 */
using UnityEngine;

public class DialogHandler : MonoBehaviour
{
    private UILabel lblMessage;

	public void SetMessage(string message)
	{
        this.gameObject.GetComponentInChildren<UILabel>().text = message;
	}

	public void OnShow()
	{
		GoogleUniversalAnalytics.Instance.sendAppScreenHit("FormulaErrorDialog");
	}
	
	public void OnHide()
	{
		pelsara_PanelManager.ShowScreen("MainScreen", "all", false, false, false, false);
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			this.OnHide();
		}
	}
}
