/*
 * Connection dialog: checks that the table and user names are filled in, stores them on the shared
 * RollHistory, then starts a Photon connection or joins the room. A failed check plays an optional
 * error sound and writes a message to the dialog's error label, which is cleared on success and on
 * hide.
 */
using UnityEngine;

public class ConnectionSettingsHandler : MonoBehaviour {

    /// <summary>
    /// Optional; when null, validation errors are shown without sound.
    /// </summary>
    public AudioClip audioClipError; 
    [Range(0f, 1f)]
    public float volume = 1f;
    [Range(0f, 2f)]
    public float pitch = 1f;

	private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.OnHide();
        }
    }

    public void OnAfterShow()
    {
		GoogleUniversalAnalytics.Instance.sendAppScreenHit("ConnectionSettingsDialog");
    }

	public void OnHide()
	{
        this.transform.Find("Background/ErrorLabel").GetComponent<UILabel>().text = string.Empty;
		pelsara_PanelManager.ShowScreen("MainScreen", "all", false, false, false, false);
	}

	public void OnConnect()
	{
        string roomName = this.transform.Find("Background/TableName").GetComponent<UIInput>().value;
        // The table name is checked first, so with both fields blank only the table message
        // appears.
        if(string.IsNullOrEmpty(roomName))
        {
            if(audioClipError != null)
            {
                NGUITools.PlaySound(audioClipError, volume, pitch);
            }

            this.transform.Find("Background/ErrorLabel").GetComponent<UILabel>().text = "Table name cannot be blank.";
            return;
        }

        string username = this.transform.Find("Background/Username").GetComponent<UIInput>().value;
        if(string.IsNullOrEmpty(username))
        {
            if (audioClipError != null)
            {
                NGUITools.PlaySound(audioClipError, volume, pitch);
            }

            this.transform.Find("Background/ErrorLabel").GetComponent<UILabel>().text = "User name cannot be blank.";
            return;
        }
		GoogleUniversalAnalytics.Instance.sendEventHit("ConnectionSettingsDialog", "OnConnect", null, -1);
        this.transform.Find("Background/ErrorLabel").GetComponent<UILabel>().text = string.Empty;
        RollHistory.SP.userName = username;
        RollHistory.SP.roomName = roomName;

		// When not yet connected, this method only starts the connection and does not join a room
		// itself; when already connected, the room is joined at once.
		if (!PhotonNetwork.connected)
        {
			PhotonNetwork.ConnectUsingSettings("v4.2"); 
        }
        else
        {
            RollHistory.SP.JoinRoom(); 
        }

		pelsara_PanelManager.ShowScreen("MainScreen", "all", false, false, false, false);
	}
}
