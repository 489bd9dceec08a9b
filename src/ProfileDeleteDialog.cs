/*
 * Confirmation dialog for deleting a profile by name. SetProfileName stores the name and shows it.
 * OnDelete returns to the main screen, removes the profile through FormulaListManager and closes
 * any ChooseProfileDialog it finds.
 */
using UnityEngine;

public class ProfileDeleteDialog : MonoBehaviour {
	public string		Name;
	
	public ProfileDeleteDialog()
	{
	}
	
	public void SetProfileName(string name)
	{
		Name = name;
		transform.FindChild("Background/Name").GetComponent<UILabel>().text = Name;
	}
	
	public void OnShow()
	{
		GoogleUniversalAnalytics.Instance.sendAppScreenHit("ProfileDeleteDialog");
	}
	
	void OnHide()
	{
		pelsara_PanelManager.ShowScreen("MainScreen", "all",false,false,false,false);
	}
	
	// Update is called once per frame
	void Update () {
		// Check if Back was pressed
		if( Input.GetKeyDown( KeyCode.Escape)) {
			OnHide();
		}
	}
	
	public void OnCancel()
	{
		OnHide();
	}
	
	public void OnDelete()
	{
		GoogleUniversalAnalytics.Instance.sendEventHit("ProfileDeleteDialog", "OnDelete");

		OnHide();
		FormulaListManager fm = Object.FindObjectOfType<FormulaListManager>();

		// RemoveProfile saves, and it refills an emptied list with the default profile, so
		// deleting the last profile still leaves one.
		fm.RemoveProfile(Name);
		ChooseProfileDialog cp = Object.FindObjectOfType<ChooseProfileDialog>();
		if(cp == null)
		{
			return;
		}
		Debug.Log("Profile delete confirmed");
		cp.Close();
	}
}
