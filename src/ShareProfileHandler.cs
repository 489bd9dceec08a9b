/*
 * Shares, through RollHistory.SP, the profile named by the first label under this button's parent;
 * if no profile has that name, nothing is shared.
 */
using UnityEngine;

public class ShareProfileHandler : MonoBehaviour {

	public ShareProfileHandler()
	{
	}

	public void OnClick()
	{
		Debug.Log("Share Profile clicked");
		UILabel ui = transform.parent.gameObject.GetComponentInChildren<UILabel>();
		FormulaListManager fm = Object.FindObjectOfType<FormulaListManager>();
		for(int i=0;i<fm.Profiles.Count;i++)
		{
			if(fm.Profiles[i].Name == ui.text)
			{
				RollHistory.SP.ShareProfile(fm.Profiles[i].Name, fm.Profiles[i]);
				break;
			}
		}
	}
}
