/*
 * Click removes a networked object: by default through PhotonNetwork.Destroy, or with DestroyByRpc
 * through a buffered RPC that destroys it on every client and frees its view ID.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class OnClickDestroy : Photon.MonoBehaviour
{
    public bool DestroyByRpc;

    void OnClick()
    {
        if (!this.DestroyByRpc)
        {
            PhotonNetwork.Destroy(gameObject);
        }
        else
        {
            photonView.RPC("DestroyRpc", PhotonTargets.AllBuffered);
        }
    }

    // used in destroy-rpc mode
    [RPC]
    public void DestroyRpc()
    {
        Destroy(this.gameObject);
        PhotonNetwork.UnAllocateViewID(this.photonView.viewID);
    }
}
