/*
 * Shows the current profile's formulas as a grid of prefab rows and handles profile switching and
 * formula deletion. Each handler first updates FormulaListManager state and then calls
 * RefreshGrid. RefreshGrid reuses the existing rows when their count matches the formula count,
 * and otherwise destroys and rebuilds them.
 */
using UnityEngine;

public class MemoryPanel : MonoBehaviour {

	public MemoryPanel() {
	}

	void OnAfterShow()
	{
		GoogleUniversalAnalytics.Instance.sendAppScreenHit("MainScreen");
		RefreshGrid();
	}

	public void RefreshGrid() {
		FormulaListManager fm = Object.FindObjectOfType<FormulaListManager>();
		UIGrid grid = gameObject.GetComponentInChildren<UIGrid>();
		
		Transform t = grid.transform;
		
		int c = t.childCount;
		bool fAlreadyBuilt = false;
		
		// Reuse depends on the count alone: with 3 rows and 3 formulas every row is rewritten in
		// place; with 3 rows and 4 formulas all 3 are destroyed and 4 are created.
		if(c == fm.Profiles[fm.currentProfile].Formulas.Count)
		{
			fAlreadyBuilt = true;
		}
		if(!fAlreadyBuilt)
		{
			for (int i = c - 1; i >= 0; --i)
			{
				// DestroyImmediate removes each row at once, so Reposition does not see old rows,
				// which Destroy would keep until the end of the frame.
				Object.DestroyImmediate(t.GetChild(i).gameObject);
			}
		}

		//Update profile button
		Transform pb = transform.FindChild("ProfileButton/Label");
		UILabel uiLabel = pb.GetComponentInChildren<UILabel>();
		uiLabel.text = fm.Profiles[fm.currentProfile].Name;
		
		int index = 0;
		foreach(FormulaItem fi in fm.Profiles[fm.currentProfile].Formulas)
		{
			GameObject go;
			if(fAlreadyBuilt)
			{
				go = grid.GetChild(index).gameObject;
			}
			else
			{
				go = NGUITools.AddChild (grid.gameObject, fm.prefab);
			}
			
			// Each row's roll handler keeps the FormulaItem itself for its click.
			MemoryRollHandler rollHandler = go.transform.GetComponentInChildren<MemoryRollHandler>();
			rollHandler.SetFormula(fi);
			
			go.transform.FindChild("Name").GetComponent<UILabel>().text = fi.Name;
			go.transform.FindChild("Desc").GetComponent<UILabel>().text = fi.Desc;
			go.transform.FindChild("Type").GetComponent<UILabel>().text = fi.Type;
			go.transform.FindChild("Formula").GetComponent<UILabel>().text = fi.Formula;
			
			index++;
			
		}
		grid.Reposition();
		
	}

	//When user selects a new profile from the combo box
	public	void OnProfileChange() {
		GoogleUniversalAnalytics.Instance.sendEventHit("Memory Panel", "OnProfileChange");
		//We changed profiles!
		FormulaListManager fm = Object.FindObjectOfType<FormulaListManager>();
		UIPopupList uipl = GetComponentInChildren<UIPopupList>();
		string profileChoice = uipl.value;
		// If no profile has the chosen name, currentProfile stays as it was.
		for(int i=0;i<fm.Profiles.Count;i++)
		{
			if(fm.Profiles[i].Name == profileChoice)
			{
				fm.currentProfile = i;
				break;
			}
		}
		RefreshGrid();
	}
	
	public	void OnAddProfile(string name) {
		GoogleUniversalAnalytics.Instance.sendEventHit("Memory Panel", "OnAddProfile");
		FormulaListManager fm = Object.FindObjectOfType<FormulaListManager>();
		for(int i=0;i<fm.Profiles.Count;i++)
		{
			if(fm.Profiles[i].Name == name)
			{
				fm.currentProfile = i;
				break;
			}
		}
		RefreshGrid();
	}
	
	public	void OnFormulaDelete(string name, string formula) {
		GoogleUniversalAnalytics.Instance.sendEventHit("Memory Panel", "OnFormulaDelete");

		FormulaListManager fm = Object.FindObjectOfType<FormulaListManager>();
		for(int i=0;i<fm.Profiles[fm.currentProfile].Formulas.Count;i++)
		{
			FormulaItem fi = fm.Profiles[fm.currentProfile].Formulas[i];
			if(fi.Name == name && fi.Formula == formula)
			{
				// Only the first match is removed, and the change is not saved here.
				fm.Profiles[fm.currentProfile].Formulas.RemoveAt(i);
				break;
			}
		}
		RefreshGrid();
	}
}
