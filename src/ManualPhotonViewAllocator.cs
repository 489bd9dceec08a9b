using UnityEngine;


/// <summary>
/// The component must already carry a PhotonView with viewID 0 before AllocateManualPhotonView
/// runs.
/// </summary>
[RequireComponent(typeof(PhotonView))]
public class ManualPhotonViewAllocator : MonoBehaviour
{
    public GameObject Prefab;


    // you can call this method from a button or attach it to a UnityEvent, e.g. after a scene got loaded.
    // just make sure the GameObject which executes this has a PhotonView component attached and its viewID is 0.
    public void AllocateManualPhotonView()
    {
        PhotonView pv = gameObject.GetPhotonView();
        if (pv == null)
        {
            Debug.LogError("Can't do manual instantiation without PhotonView component.");
            return;
        }

        // allocate the next free viewID. locally and remotely
        int nextFreeViewId = PhotonNetwork.AllocateViewID();

        // tell the other clients (and execute on this client as well) to instantiate this.gameobject
        pv.RPC("InstantiateRpc", PhotonTargets.AllBuffered, nextFreeViewId);
    }

    // compared to auto-Instantiation, you choose the time when a GO with view gets instantiated
    [RPC]
    public void InstantiateRpc(int viewID)
    {
        // Spawns 5 units above InputToEvent's last hit position, as seen on the client running
        // this RPC.
        GameObject go =  Instantiate(Prefab, InputToEvent.inputHitPos + new Vector3(0, 5, 0), Quaternion.identity) as GameObject;

        // Every client assigns the same allocated id, which links these separate instances as one
        // networked object.
        go.GetPhotonView().viewID = viewID;

        OnClickDestroy onClickDestroy = go.GetComponent<OnClickDestroy>();
        // Manually allocated views are removed through DestroyRpc, which also frees the id; the
        // prefab must carry OnClickDestroy.
        onClickDestroy.DestroyByRpc = true;
    }
}
