/*
 * Button handler for the table connection: when joined to a room it leaves the table, when in the
 * lobby it shows the connections dialog, and otherwise it starts a Photon connection.
 */
using UnityEngine;

public class JoinFriendsHandler : MonoBehaviour {

	public  JoinFriendsHandler() {
	}

	public	void OnClick() {
		if(PhotonNetwork.connectionStateDetailed == PeerState.Joined)
		{
			//We should disconnect
			Debug.Log("Disconnecting...");
			RollHistory.SP.LeaveTable();
			return;
		}
		if(PhotonNetwork.insideLobby)
		{
			pelsara_PanelManager.ShowScreen("ConnectionScreen", "ConnectionsDialog",false,false,false,false);
			return;
		}
		PhotonNetwork.ConnectUsingSettings("v4.2");
	}
}
