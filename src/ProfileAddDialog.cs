/*
 * Dialog that creates a new empty profile from the text in its input field. A blank or already
 * used name plays the optional error sound and shows a message in the Error label. A valid name is
 * added, saved and made current, and then the dialog returns to the main screen and clears that
 * label.
 */
using UnityEngine;

public class ProfileAddDialog : MonoBehaviour {

	public AudioClip audioClipError;
	
	[Range(0.0f, 1.0f)]
	public float volume = 1.0f;
	[Range(0.0f, 2.0f)]
	public float pitch = 1.0f;
	 
	void Update () {

		// Check if Back was pressed
		if( Input.GetKeyDown( KeyCode.Escape)) {
			OnHide();
		}
	}
	
	public void OnShow()
	{
		GoogleUniversalAnalytics.Instance.sendAppScreenHit("ProfileAddDialog");
		UIInput uii = transform.GetComponentInChildren<UIInput>();
		if(uii == null)
		{
			Debug.LogError("Cannot find UIInput child");
		}
		
		// The field is emptied and focused each time the dialog opens.
		uii.value = string.Empty;
		uii.isSelected = true;
	}
	
	public	void OnHide() {
		transform.Find("Background/Error").GetComponent<UILabel>().text = string.Empty;
		pelsara_PanelManager.ShowScreen("MainScreen", "all",false,false,false,false);
	}
	
	public	void OnAdd() {
		UIInput uii = transform.GetComponentInChildren<UIInput>();
		if(uii == null)
		{
			Debug.LogError("Cannot find UIInput child");
		}
		string profileName = uii.value;
		
		if(string.IsNullOrEmpty(profileName))
		{
			if(audioClipError != null) {
				NGUITools.PlaySound(audioClipError, volume, pitch);
			}
			transform.Find("Background/Error").GetComponent<UILabel>().text = "Profile name cannot be blank.";
			return;
		}
		FormulaListManager fm = Object.FindObjectOfType<FormulaListManager>();
		foreach(FormulaProfile fp in fm.Profiles)
		{
			if(fp.Name == profileName)
			{
				if(audioClipError != null) {
					NGUITools.PlaySound(audioClipError, volume, pitch);
				}
				transform.Find("Background/Error").GetComponent<UILabel>().text = "Profile name already used.";
				return;
			}
		}
		
		GoogleUniversalAnalytics.Instance.sendEventHit("ProfileAddDialog", "AddProfile");

		fm.AddProfile(profileName);
		fm.SaveAll();
		
		// The new profile is found by name to get its index; AddProfile appends and the name was
		// checked as unused, so this is the last index.
		int index = 0;
		foreach(FormulaProfile fp in fm.Profiles)
		{
			if(fp.Name == profileName)
			{
				fm.currentProfile = index;
				break;
			}
			index ++;
		}
		OnHide();
	}
}
