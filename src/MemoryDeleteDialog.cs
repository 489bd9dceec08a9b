/*
 * Confirmation dialog for deleting one saved formula. MemoryDeleteHandler fills Name and Formula,
 * and OnShow copies them into the labels. OnDelete returns to the main screen and then hands the
 * pair to MemoryPanel, while Cancel and Escape only return.
 */
using UnityEngine;

public class MemoryDeleteDialog : MonoBehaviour {
	public string		Name;
	public string		Formula;

	// Use this for initialization
	void Start ()
	{
	}

	void OnShow()
	{
		GoogleUniversalAnalytics.Instance.sendAppScreenHit("FormulaDeleteDialog");
		transform.FindChild("Background/Name").GetComponent<UILabel>().text = Name;
		transform.FindChild("Background/Formula").GetComponent<UILabel>().text = Formula;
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
		GoogleUniversalAnalytics.Instance.sendEventHit("FormulaDeleteDialog", "OnDelete");
		OnHide();
		MemoryPanel mp = Object.FindObjectOfType<MemoryPanel>();
		if(mp == null)
		{
			return;
		}
		Debug.Log("Formula delete confirmed");
		// The panel removes only the first formula that matches both values.
		mp.OnFormulaDelete(Name, Formula);
	}
}
