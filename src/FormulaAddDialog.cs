/*
 * Runs the form for saving a formula. SetFormula shows the formula to save, OnShow clears the
 * name, description and type inputs, and OnAdd builds a FormulaItem, adds it through the scene's
 * FormulaListManager and saves. OnHide, also run by Escape, clears the error and shows MainScreen.
 */
using UnityEngine;

public class FormulaAddDialog : MonoBehaviour {
	public string		Formula;

	public void SetFormula(string formula)
	{
		Formula = formula;
		transform.Find("Background/Formula").GetComponent<UILabel>().text = Formula;
	}

	public void OnShow()
	{
		GoogleUniversalAnalytics.Instance.sendAppScreenHit("FormulaAddDialog");
		transform.Find("Background/Name").GetComponent<UIInput>().value = string.Empty;
		transform.Find("Background/Desc").GetComponent<UIInput>().value = string.Empty;
		transform.Find("Background/Type").GetComponent<UIInput>().value = string.Empty;
	}

	public void OnHide()
	{
		transform.Find("Background/Error").GetComponent<UILabel>().text = string.Empty;
		pelsara_PanelManager.ShowScreen("MainScreen", "all",false,false,false,false);
	}

	// Update is called once per frame
	void Update () {
		// Check if Back was pressed
		if( Input.GetKeyDown( KeyCode.Escape)) {
			OnHide();
		}
	}

	public void OnAdd()
	{
		FormulaItem fi = new FormulaItem();
		fi.Name = transform.Find("Background/Name").GetComponent<UIInput>().value;
		// A null or empty name keeps the dialog open with the error shown. Description and type
		// may be empty.
		if(string.IsNullOrEmpty(fi.Name))
		{
			transform.Find("Background/Error").GetComponent<UILabel>().text = "Formula name cannot be blank.";
			return;
		}
		fi.Desc = transform.Find("Background/Desc").GetComponent<UIInput>().value;
		fi.Type = transform.Find("Background/Type").GetComponent<UIInput>().value;
		// Formula comes from SetFormula. Without that call it is null.
		fi.Formula = Formula;

		GoogleUniversalAnalytics.Instance.sendEventHit("FormulaAddDialog", "OnAdd");

		FormulaListManager fm = Object.FindObjectOfType<FormulaListManager>();
		fm.AddFormula(fi);
		fm.SaveAll();
		OnHide();
	}
}
