using UnityEngine;

/// <summary>
/// In Unity the Android back button arrives as Escape. With no parent it quits; otherwise it shows
/// the parent and hides this object.
/// </summary>
public class HardwareButtonHandler : MonoBehaviour {
	public GameObject			parentObject;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Check if Back was pressed
		if( Input.GetKeyDown( KeyCode.Escape)) {
			if(parentObject == null)
			{
				Debug.Log("Calling Application.Quit()");
				Application.Quit();
			}
			else
			{
				parentObject.SetActive(true);
				this.gameObject.SetActive(false);
			}
		}
		
	}
}
