/*
 * Passes this button's label text to the open ChooseProfileDialog, and does nothing if none is
 * found.
 */
using UnityEngine;

public class ProfileButtonHandler : MonoBehaviour {

	public ProfileButtonHandler()
	{
	}

	public	void OnClick()
	{
		Debug.Log("ProfileButtonHandler - Clicked...");
		ChooseProfileDialog cp = Object.FindObjectOfType<ChooseProfileDialog>();
		if(cp == null)
		{
			return;
		}
		UILabel ui = gameObject.GetComponentInChildren<UILabel>();
		cp.OnSelection(ui.text);
	}
}
