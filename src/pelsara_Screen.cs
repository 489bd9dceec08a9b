/*
 * Holds a screen's name, main-screen flag, show and hide message settings, and its panel array,
 * which GetPanels fills from child panels including inactive ones.
 */
using UnityEngine;

public class pelsara_Screen : MonoBehaviour
{
	public string m_ScreenName;
	public bool m_MainScreen;
	[HideInInspector]
	public bool m_Shown;
	
	public bool m_CallFunctions;
	public GameObject m_CallTarget;
	public string m_CallOnShow;
	public string m_CallOnHide;
	
	public pelsara_Panel[] m_Panel = new pelsara_Panel[0];
	
	public void RefeshName()
	{
		m_ScreenName = name;	
	}
	
	public void GetPanels()
	{
		m_Panel = GetComponentsInChildren<pelsara_Panel>(true);
	}
}
