/*
 * Test handler that only logs a message when a click arrives.
 */
using UnityEngine;

public class ButtonTest : MonoBehaviour
{
    public void OnClick()
    {
        Debug.Log("Click Received");
    }
}
