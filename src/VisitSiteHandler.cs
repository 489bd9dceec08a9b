/*
 * Button handler that opens a fixed web page through Application.OpenURL.
 */
using UnityEngine;

public class VisitSiteHandler : MonoBehaviour {

	public	VisitSiteHandler() {
	}

	public	void OnClick() {
		Application.OpenURL("http://evvario.example");
	}
}
