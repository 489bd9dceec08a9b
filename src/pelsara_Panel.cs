/*
 * Holds inspector settings for a UIPanel's on-screen, off-screen and toggle-off poses, plus method
 * names to call on a target around showing and hiding; it runs no animation itself.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class pelsara_Panel : MonoBehaviour
{
	private UIPanel _Panel;

	/// <summary>
	/// Fetches the UIPanel on first use and caches it; RequireComponent keeps one on this object.
	/// </summary>
	public UIPanel m_Panel
	{
		get
		{
			if(_Panel == null)
			{
				_Panel = GetComponent<UIPanel>();
			}

			return _Panel;
		}
	}

	public string m_PanelName;


	public Vector3 m_PositionOnScreen;
	
	public Vector3 m_PositionOffScreen;
	
	public Quaternion m_RotationOnScreen = Quaternion.identity;
	
	public Quaternion m_RotationOffScreen = Quaternion.identity;
	
	public Vector3 m_ScaleOnScreen = new Vector3(1,1,1);
	
	public Vector3 m_ScaleOffScreen = new Vector3(1,1,1);
	
	public float m_AlphaOnScreen = 1;
	
	public float m_AlphaOffScreen = 1;

	public bool m_Shown;

	public bool m_ExtraToggleState;

	public float m_Duration = 1f;

	/// <summary>
	/// Linear from (0,0) to (1,1) by default, so progress maps unchanged.
	/// </summary>
	public AnimationCurve m_MoveCurve = AnimationCurve.Linear(0f,0f,1f,1f);
	
	public bool m_ToggleState;
	
	public Vector3 m_PositionToggleOff;
	
	public float m_AlphaToggleOff = 1f;
	
	public Quaternion m_RotationToggleOff = Quaternion.identity;
	
	public Vector3 m_ScaleToggleOff = new Vector3(1,1,1);
	
	
	public bool m_CallFunctions;
	
	public GameObject m_CallTarget;
	
	public string m_CallOnShow;
	
	public string m_CallAfterShow;
	
	public string m_CallOnHide;
	
	public string m_CallAfterHide;
}
