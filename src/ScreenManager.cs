using UnityEngine;

/// <summary>
/// Holds no behaviour.
/// </summary>
public class ScreenManager : MonoBehaviour {

	public ScreenManager() {
	}
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
