// Stand-in for the Photon cloud and its Unity client: no network is used and no server is
// rebuilt. This client is alone: it joins the lobby and its rooms as their only player and
// master, its RPCs reach the scripts on this client, and the server clock is its own.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

public enum PeerState
{
	Disconnected,
	Connecting,
	JoinedLobby,
	Joining,
	Joined,
	Leaving
}

public class PhotonPlayer
{
	public string name;
	public int ID;
}

public class PhotonMessageInfo
{
}

public class RoomOptions
{
}

public class TypedLobby
{
}

public class NetworkingPeer
{
	internal int offset;

	public int ServerTimeInMilliSeconds { get { return unchecked(Environment.TickCount + offset); } }
}

public static class GameObjectExtensions
{
	public static PhotonView GetPhotonView(this GameObject go)
	{
		return go.GetComponent<PhotonView>();
	}
}

// Takes the client to the state asked for on the frame after the call, sending PUN's callback.
public class PhotonHandler : MonoBehaviour
{
	void Update()
	{
		PhotonNetwork.Arrive();
	}
}

public static class PhotonNetwork
{
	const int MAX_VIEW_IDS = 1000;
	static PeerState state;
	static PeerState? next;
	static PhotonHandler handler;
	static readonly HashSet<int> viewIds = new HashSet<int>();
	internal static readonly PhotonPlayer player = new PhotonPlayer { ID = 1 };
	public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();

	public static string playerName { get { return player.name; } set { player.name = value; } }
	public static bool connected { get { return state != PeerState.Disconnected; } }
	public static bool insideLobby { get { return state == PeerState.JoinedLobby; } }
	public static bool inRoom { get { return state == PeerState.Joined; } }
	public static PeerState connectionStateDetailed { get { return state; } }
	public static PhotonPlayer[] playerList { get { return inRoom ? new[] { player } : new PhotonPlayer[0]; } }

	static bool Go(PeerState now, PeerState then)
	{
		state = now;
		next = then;
		if (handler == null)
		{
			var go = new GameObject("PhotonMono");
			UnityEngine.Object.DontDestroyOnLoad(go);
			handler = go.AddComponent<PhotonHandler>();
		}
		return true;
	}

	internal static void Arrive()
	{
		if (next == null)
			return;
		state = next.Value;
		next = null;
		Engine.Broadcast(state == PeerState.Joined ? "OnJoinedRoom" : "OnJoinedLobby", null);
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		return !connected && Go(PeerState.Connecting, PeerState.JoinedLobby);
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		return insideLobby && Go(PeerState.Joining, PeerState.Joined);
	}

	public static bool LeaveRoom()
	{
		return inRoom && Go(PeerState.Leaving, PeerState.JoinedLobby);
	}

	public static int AllocateViewID()
	{
		int id = player.ID * MAX_VIEW_IDS + 1;
		while (viewIds.Contains(id))
			id++;
		viewIds.Add(id);
		return id;
	}

	public static void UnAllocateViewID(int viewID)
	{
		viewIds.Remove(viewID);
	}

	public static void Destroy(GameObject go)
	{
		UnAllocateViewID(go.GetPhotonView().viewID);
		UnityEngine.Object.Destroy(go);
	}

	public static void FetchServerTimestamp()
	{
		networkingPeer.offset = unchecked((int)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - Environment.TickCount);
	}

	internal static void Reset()
	{
		state = PeerState.Disconnected;
		next = null;
		viewIds.Clear();
		player.name = null;
		networkingPeer.offset = 0;
		InputToEvent.goPointedAt = null;
		InputToEvent.inputHitPos = new Vector3();
	}
}

public class PhotonView : MonoBehaviour
{
	public int viewID;
	public int instantiationId = -1;
	public int prefix = -1;

	// An owner's view ids are counted from owner x 1000; scene views belong to no one.
	public int ownerId { get { return viewID / 1000; } }
	public bool isSceneView { get { return ownerId == 0; } }
	public bool isMine { get { return isSceneView || ownerId == PhotonNetwork.player.ID; } }

	// Calls the [RPC] method of this object's scripts when the target includes this client, the
	// master; Others reach no one.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered)
			return;
		foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().ToList())
		{
			MethodInfo m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(x => x.Name == methodName && x.IsDefined(typeof(RPC), true));
			if (m == null)
				continue;
			var args = parameters.ToList();
			if (m.GetParameters().Length == args.Count + 1)
				args.Add(new PhotonMessageInfo());
			try
			{
				m.Invoke(b, args.ToArray());
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}
	}
}

// Stand-in for PUN's pointer script: the program's start sets what was last tapped and where.
public class InputToEvent : MonoBehaviour
{
	public static GameObject goPointedAt;
	public static Vector3 inputHitPos;
}
