/*
 * Draws a label beside the mouse with the Photon view details of the object InputToEvent reports
 * as pointed at; objects without a PhotonView show nothing.
 */
using UnityEngine;

[RequireComponent(typeof(InputToEvent))]
public class PointedAtGameObjectInfo : MonoBehaviour
{
    void OnGUI()
    {
        if (InputToEvent.goPointedAt != null)
        {
            PhotonView photonView = InputToEvent.goPointedAt.GetPhotonView();
            if (photonView != null)
            {
                // GUI coordinates grow downward while mouse y grows upward, hence Screen.height
                // minus the mouse y.
                GUI.Label(new Rect(Input.mousePosition.x + 5, Screen.height - Input.mousePosition.y - 15, 300, 30), string.Format("ViewID {0} InstID {1} Lvl {2} {3}", photonView.viewID, photonView.instantiationId, photonView.prefix, photonView.isSceneView ? "scene" : photonView.isMine ? "mine" : "owner: " + photonView.ownerId));
            }
        }
    }
}
