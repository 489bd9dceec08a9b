/*
 * Switches from the main panel to the memory panel by deactivating one assigned object and
 * activating the other.
 */
using UnityEngine;

public class MemoryRead : MonoBehaviour {

	public GameObject memoryPanel;
	public GameObject mainPanel;

	public MemoryRead() {
	}

	// Use this for initialization
	void Start () {
	}

	public	void ShowMemoryPanel() {
		mainPanel.SetActive(false);
		memoryPanel.SetActive(true);
	}
}
