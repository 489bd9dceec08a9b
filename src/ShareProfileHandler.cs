using UnityEngine;

public class ShareProfileHandler : MonoBehaviour {

	public ShareProfileHandler()
	{
	}

	public void OnClick()
	{
		Debug.Log("Share Profile clicked");
		UILabel ui = transform.parent.gameObject.GetComponentInChildren<UILabel>();
		FormulaListManager mp = Object.FindObjectOfType<FormulaListManager>();
		for(int i=0;i<mp.Profiles.Count;i++)
		{
			if(mp.Profiles[i].Name == ui.text)
			{
				RollHistory.SP.ShareProflie(mp.Profiles[i].Name, mp.Profiles[i]);
				break;
			}
		}
	}
}
