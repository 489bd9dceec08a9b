/*
 * Reads the name and formula labels of the parent row, opens the delete dialog and copies both
 * values into it.
 */
using UnityEngine;

public class MemoryDeleteHandler : MonoBehaviour {

	public MemoryDeleteHandler()
	{
	}

	public void OnClick()
	{
		Debug.Log("MemoryDeleteHandler - Clicked...");
		string name = transform.parent.FindChild("Name").GetComponent<UILabel>().text;
		string formula = transform.parent.FindChild("Formula").GetComponent<UILabel>().text;
		pelsara_PanelManager.ShowScreen("MemoryManagementScreen", "DeleteDialog",false,false,false,false);
		MemoryDeleteDialog md = Object.FindObjectOfType<MemoryDeleteDialog>();
		md.Name = name;
		md.Formula = formula;
	}
}
