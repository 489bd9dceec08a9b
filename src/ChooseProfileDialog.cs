/*
 * Lists the profiles held by the scene's FormulaListManager as a grid of prefab rows, so one can
 * be picked as current or shared. OnAfterShow rebuilds the grid each time the dialog appears;
 * selection and sharing match profiles by name, and both end by returning to the main screen.
 */
using UnityEngine;

public class ChooseProfileDialog : MonoBehaviour {
	/// <summary>
	/// Row prefab; each instance needs a child named "Name" carrying a UILabel.
	/// </summary>
	public GameObject prefab;

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Close();
		}
	}
	
	public void OnAfterShow()
	{
		GoogleUniversalAnalytics.Instance.sendAppScreenHit("ChooseProfileDialog");
		RefreshGrid();
	}


	public void Close()
	{
		pelsara_PanelManager.ShowScreen("MainScreen", "all", false, false, false, false);
	}
	
	private void RefreshGrid()
	{
		FormulaListManager mFormulaList = Object.FindObjectOfType<FormulaListManager>();
		UIGrid grid = base.gameObject.GetComponentInChildren<UIGrid>();
		
		Transform t = grid.transform;
		int c = t.childCount;
		// Going from the last child keeps indices valid while DestroyImmediate removes each row at
		// once, so Reposition lays out only the new rows.
		for (int i = c - 1; i >= 0; i--)
		{
			Object.DestroyImmediate(t.GetChild(i).gameObject);
		}
		
		foreach (FormulaProfile p in mFormulaList.Profiles)
		{
			GameObject obj = NGUITools.AddChild(grid.gameObject, prefab); 
			obj.transform.FindChild("Name").GetComponent<UILabel>().text = p.Name;
		}
		
		grid.Reposition();
	}

	public void OnSelection(string name)
	{
		FormulaListManager mFormulaList = Object.FindObjectOfType<FormulaListManager>();
		// With duplicate names the first match wins; an unknown name leaves currentProfile
		// unchanged but still closes the dialog.
		for (int i = 0; i < mFormulaList.Profiles.Count; i++)
		{
			if (mFormulaList.Profiles[i].Name == name)
			{
				mFormulaList.currentProfile = i;
				break;
			}
		}
		
		this.Close();
		GoogleUniversalAnalytics.Instance.sendEventHit("ChooseProfileDialog", "OnSelection", null, -1);
	}

	public void ShareProfile(string name)
	{
		FormulaListManager mFormulaList = Object.FindObjectOfType<FormulaListManager>();
		for (int i = 0; i < mFormulaList.Profiles.Count; i++)
		{
			if (mFormulaList.Profiles[i].Name == name)
			{
				GoogleUniversalAnalytics.Instance.sendEventHit("ChooseProfileDialog", "ShareProfile", null, -1);
				RollHistory.SP.ShareProfile(mFormulaList.Profiles[i].Name, mFormulaList.Profiles[i]);
				break;
			}
		}

		this.Close();
	}
}
