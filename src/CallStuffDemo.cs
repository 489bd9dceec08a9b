/*
 * Four hooks each log their name joined directly to real seconds since startup, making call order
 * visible.
 */
using UnityEngine;

public class CallStuffDemo : MonoBehaviour {


	public void OnShow()
	{
		Debug.Log ("OnShow"+Time.realtimeSinceStartup);
	}

	
	
	void OnHide()
	{
		Debug.Log ("OnHide"+Time.realtimeSinceStartup);
	}

	void AfterHide()
	{
		Debug.Log ("AfterHide"+Time.realtimeSinceStartup);
	}
	
	void AfterShow()
	{
		Debug.Log ("AfterShow"+Time.realtimeSinceStartup);
	}
}
