/*
 * Opens the add-formula dialog prefilled with the text of the lblFormula label, or an error dialog
 * when that label is empty.
 */
using UnityEngine;

public class MemoryAddHandler : MonoBehaviour {

	public MemoryAddHandler()
	{
	}

	public	void OnClick()
	{
		GameObject formula = GameObject.Find("lblFormula");
		UILabel ui = formula.GetComponent<UILabel>();
		if(ui.text == string.Empty)
		{
			pelsara_PanelManager.ShowScreen("MemoryManagementScreen", "ErrorDialog",false,false,false,false);
			// FindObjectOfType returns only active objects, so this lookup depends on ShowScreen
			// having made the dialog active.
			DialogHandler errorDialog = Object.FindObjectOfType<DialogHandler>();
			errorDialog.SetMessage("Ooops! You need to have a formula first.");
			return;
		}
		else
		{
			pelsara_PanelManager.ShowScreen("MemoryManagementScreen", "AddDialog",false,false,false,false);
			FormulaAddDialog addDialog = Object.FindObjectOfType<FormulaAddDialog>();
			addDialog.SetFormula(ui.text);
		}
	}
}
