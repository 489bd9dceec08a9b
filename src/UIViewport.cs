/*
 * Each late frame, fits this camera's viewport to the screen box spanned by two world anchors as
 * seen by a source camera, and scales orthographic size to match.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;

    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1f;

    private Camera mCam;

    void Start()
    {
        mCam = camera;
        if (sourceCamera == null)
            sourceCamera = Camera.main;
    }

    void LateUpdate()
    {

        if (topLeft != null && bottomRight != null)
        {

            Vector3 a = sourceCamera.WorldToScreenPoint(topLeft.position);
            Vector3 b = sourceCamera.WorldToScreenPoint(bottomRight.position);
          
            
            // Normalizes to 0..1 viewport space; y starts at the bottom anchor since screen y
            // grows upward, e.g. a.y=600, b.y=200 on an 800 high screen gives y 0.25, height 0.5.
            Rect rect = new Rect(a.x / Screen.width,
                     b.y / Screen.height,
                     (b.x - a.x) / Screen.width,
                     (a.y - b.y) / Screen.height);

            float size = fullSize * rect.height;

            if (rect != mCam.rect)
            {
                mCam.rect = rect;
            }
           
            if (mCam.orthographicSize != size)
            {
                mCam.orthographicSize = size;
            }

          
        }

    }
}
