/*
 * Shows a log of dice rolls and table events and exchanges those events with other players through
 * Photon RPCs. Each event is a RollMessage serialized to JSON and sent to OnReceiveRollMessage.
 * That method formats it into textList with color and bold tags, and it adds shared profiles to
 * FormulaListManager. Start sets the static SP for other components, and OnGUI keeps the status
 * label and connect button text in step with the connection state.
 */
using UnityEngine;

public enum RollMessageType {
	Join,
	Leave,
	Roll,
	ShareProfile
};

/// <summary>
/// One payload for all message types; fields that a type does not use stay null. For ShareProfile,
/// formula carries the profile name and result carries the profile JSON.
/// </summary>
public class RollMessage
{
	public RollMessageType	messageType;
	public string			userName;
	public string			formulaName;
	public string			formula;
	public string			total;
	public string			result;
}

public class RollHistory : Photon.MonoBehaviour {
	private	const string			WelcomeBanner = "[FFFFFF]Welcome to the [b]Dice Calculator[/b]!\n[A06060] by EvvaRio\n[FFFFFF]";

	/// <summary>
	/// Set only in Start, so it is null until this component has started.
	/// </summary>
	public static RollHistory SP;
	public UITextList		textList;
	public UITextList 		playerList;
	
	private UILabel 		connectionStatus;
	private UILabel			connectButton;

	public AudioClip 		audioClipJoin;

	[Range(0.0f, 1.0f)]
	public float volumeJoin = 1.0f;

	public AudioClip 		audioClipNewMessage;

	[Range(0.0f, 1.0f)]
	public float volumeNewMessage = 1.0f;

	[HideInInspector]
	public string			userName;
	[HideInInspector] 
	public string			roomName;
	
	// Use this for initialization
	void Start () {
		textList.Add(WelcomeBanner);
		SP = this;
		connectionStatus = transform.FindChild("ConnectionStatus").GetComponent<UILabel>();
		connectButton = transform.FindChild("JoinFriends/Label").GetComponent<UILabel>();

	}

	void OnGUI()
	{
		if(PhotonNetwork.connected)
		{
			connectionStatus.text = PhotonNetwork.connectionStateDetailed.ToString();
			if(PhotonNetwork.inRoom)
			{
				connectButton.text = "Leave table";
			}
			else
			{
				connectButton.text = "Join table";
			}
		}
		else
		{
			connectionStatus.text = PhotonNetwork.connectionStateDetailed.ToString();
			connectButton.text = "Connect";
		}
	}

	public void Add (string user, string source, string formula, string total, string result)
	{
		// At a table the roll is sent to all, the sender included, so it is logged through
		// OnReceiveRollMessage; offline it is logged directly under the user argument.
		if(PhotonNetwork.inRoom)
		{
			SendRollMessage(source, formula, total, result);
		}
		else {
			textList.Add("[FFFFFF]" + user + ": [80C0FF][b]" + source + "[/b]\n [80FFC0][ " + formula + " ] = [FFFFFF][b]" + total + "[/b]\n[A0A0A0]" + result);
		}
	}

	public void ClearHistory()
	{
		textList.Clear();
		textList.Add(WelcomeBanner);
	}

	//Share whatever profile the user had selected
	public void ShareProfile(string profileName, FormulaProfile fp)
	{
		//Make sure user is at a table first!
		if(PhotonNetwork.inRoom)
		{
			Debug.Log("Sharing the profile with the table");
			RollMessage rm = new RollMessage();
			rm.messageType = RollMessageType.ShareProfile;
			rm.userName = PhotonNetwork.playerName;
			rm.formula = profileName;
			rm.result = Newtonsoft.Json.JsonConvert.SerializeObject(fp);
			string json = Newtonsoft.Json.JsonConvert.SerializeObject(rm);
			// Sent to Others only, so the sender does not import its own profile; a local line
			// confirms the share.
			photonView.RPC("OnReceiveRollMessage", PhotonTargets.Others, new object[] { json });
			textList.Add("[80FF80] Profile " + profileName + " shared with table.");
		}
		else
		{
			Debug.Log("Unable to share since the user isn't at a table");
			textList.Add("[FF8080] Need to join a table to share!");
		}
	}

	public void OnJoinedLobby()
	{
		textList.Add("[00FF00]You are in the lobby.");
		UpdateListOfPlayers();
	}

	public void OnJoinedRoom() {
		textList.Add("[0000FF]You joined " + roomName + " as " + userName);
		UpdateListOfPlayers();
		RollMessage rm = new RollMessage();
		rm.messageType = RollMessageType.Join;
		rm.userName = PhotonNetwork.playerName;
		string json = Newtonsoft.Json.JsonConvert.SerializeObject(rm);
		// Sent to All, so this client also logs its own join.
		photonView.RPC("OnReceiveRollMessage", PhotonTargets.All, new object[] { json });
	}
	
	public void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		Debug.Log("OnPhotonPlayerConnected");
		UpdateListOfPlayers();
		NGUITools.PlaySound(audioClipJoin, volumeJoin);
	}
	
	public void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		UpdateListOfPlayers();
		NGUITools.PlaySound(audioClipJoin, volumeJoin);
	}

	public void JoinRoom()
	{

		PhotonNetwork.playerName = userName;
		RoomOptions roomOptions = new RoomOptions();
		TypedLobby typedLobby = new TypedLobby();
		// Uses default room options and lobby, and creates the room if no room named roomName
		// exists.
		PhotonNetwork.JoinOrCreateRoom(roomName, roomOptions, typedLobby);
	}
	
	public void LeaveTable()
	{
		RollMessage rm = new RollMessage();
		rm.messageType = RollMessageType.Leave;
		rm.userName = PhotonNetwork.playerName;
		string json = Newtonsoft.Json.JsonConvert.SerializeObject(rm);
		// The leave message is sent before LeaveRoom, while this client is still in the room.
		photonView.RPC("OnReceiveRollMessage", PhotonTargets.All, new object[] { json });
		PhotonNetwork.LeaveRoom();
	}

	private void UpdateListOfPlayers()
	{
		playerList.Clear();
		// The list is cleared first, so it stays empty outside a room.
		if(PhotonNetwork.connectionStateDetailed != PeerState.Joined)
		{
			return;
		}
		foreach(PhotonPlayer player in PhotonNetwork.playerList)
		{
			if(player.name != userName)
			{
				playerList.Add("[FFFFFF]" + player.name);
			}
			else
			{
				playerList.Add("[00FF00]" + player.name);
			}
		}
	}

	public void SendRollMessage(string formulaName, string formula, string total, string result)
	{
		RollMessage rm = new RollMessage();
		rm.messageType = RollMessageType.Roll;
		rm.userName = PhotonNetwork.playerName;
		rm.formulaName = formulaName;
		rm.formula = formula;
		rm.total = total;
		rm.result = result;
		string json = Newtonsoft.Json.JsonConvert.SerializeObject(rm);
		photonView.RPC("OnReceiveRollMessage", PhotonTargets.All, new object[] { json });
	}

	//Called by Unity when the OnReceiveRollMessage function is called...
	[RPC]
	public void OnReceiveRollMessage(string message, PhotonMessageInfo info)
	{
		RollMessage rm = Newtonsoft.Json.JsonConvert.DeserializeObject<RollMessage>(message);
		Debug.Log("OnReceiveRollMessage: " + message);
		switch(rm.messageType)
		{
		case RollMessageType.Join:
			textList.Add("[0080FF]" + rm.userName + ": has joined the table.");
			break;
		case RollMessageType.Leave:
			textList.Add("[FF8000]" + rm.userName + ": has left the table.");
			break;
		case RollMessageType.Roll:
			textList.Add("[FFFFFF]" + rm.userName + ": [80C0FF][b]" + rm.formulaName + "[/b]\n [80FFC0][ " + rm.formula + " ] = [FFFFFF][b]" + rm.total + "[/b]\n[A0A0A0]" + rm.result);
			break;
		case RollMessageType.ShareProfile:
			// AddProfile replaces any local profile with the same name and saves.
			FormulaProfile fp = Newtonsoft.Json.JsonConvert.DeserializeObject<FormulaProfile>(rm.result);
			textList.Add("[0080FF]" + rm.userName + " has shared a profile.");
			FormulaListManager fm = Object.FindObjectOfType<FormulaListManager>();
			fm.AddProfile(fp);
			break;
		}
		// The sound plays for every received message, this client's own rolls and joins included.
		NGUITools.PlaySound(audioClipNewMessage, volumeNewMessage);
	}
}
