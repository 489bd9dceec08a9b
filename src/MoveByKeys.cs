using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class MoveByKeys : Photon.MonoBehaviour
{
    /// <summary>
    /// Units per second; at 60 fps each frame moves 10/60, about 0.17 units.
    /// </summary>
    public float speed = 10.0f;

    // takes keyboard input to move the player
    void Update()
    {
        if (Input.GetKey(KeyCode.A))
        {
            transform.position += Vector3.left * (speed * Time.deltaTime);
        }
        // A and D held together cancel out; the same holds for W and S.
        if (Input.GetKey(KeyCode.D))
        {
            transform.position += Vector3.right * (speed * Time.deltaTime);
        }

        if (Input.GetKey(KeyCode.W))
        {
            transform.position += Vector3.forward * (speed * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.S))
        {
            transform.position += Vector3.back * (speed * Time.deltaTime);
        }
    }

    void Start()
    {
        // only the owner should send position updates (again: this is just a demo)
        this.enabled = this.photonView.isMine;
    }
}
