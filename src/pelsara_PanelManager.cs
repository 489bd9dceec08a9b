/*
 * Animates named screens and their child panels in and out through one shared manager that is
 * found or created on demand. Static calls forward to that instance, whose show, hide, hide-all
 * and toggle methods turn names into screen and panel indices and hand each panel to
 * AddToMovePanels as a pelsara_MovingScreens entry. AddToMovePanels sends the configured
 * SendMessage callbacks, reverses a panel already in motion from its current pose, and starts the
 * MovePanels coroutine when the list was empty. MovePanels then steps position, rotation, scale
 * and alpha every frame until each entry finishes and is removed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class pelsara_PanelManager : MonoBehaviour
{
	/// <summary>
	/// Chooses the time step that MovePanels adds each frame. When true, the fixed step is added
	/// once per rendered frame, because the coroutine yields per frame and not per physics step.
	/// </summary>
	public bool m_UseFixedDeltaTime = false;
	
	[SerializeField]
	private static pelsara_PanelManager _instance;
	/// <summary>
	/// Moving entries store indices into this array and into each screen's panel array, so neither
	/// should be reordered or refreshed while animations are running. FindScreens replaces the
	/// whole array.
	/// </summary>
	public pelsara_Screen[] m_Screens = new pelsara_Screen[0];
	/// <summary>
	/// Holds pending and running animations. AddToMovePanels keeps at most one entry per panel: a
	/// duplicate request returns early and a reversal replaces the old entry. MovePanels runs while
	/// the list is non-empty.
	/// </summary>
	private List<pelsara_MovingScreens> m_MovingScreens = new List<pelsara_MovingScreens>();
	
	/// <summary>
	/// Uses the cached instance, otherwise the first manager found in the scene, otherwise a new
	/// GameObject named PanelManager with a fresh component. Static callers therefore never receive
	/// null.
	/// </summary>
	public static pelsara_PanelManager instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = (pelsara_PanelManager)FindObjectOfType(typeof(pelsara_PanelManager));
				if(_instance == null)
				{
					GameObject go = new GameObject("PanelManager");
					_instance = go.AddComponent<pelsara_PanelManager>();
				}
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Hides every panel instantly before anything else, and the third argument forces panels that
	/// are not marked shown to their off pose as well. This hide uses m_Screens as serialized,
	/// before CheckForOtherInstances refreshes it. The manager then survives scene loads and shows
	/// the main screen.
	/// </summary>
	public void Start()
	{
		HideAllScreensInst(true,false,true);
		CheckForOtherInstances();
		DontDestroyOnLoad(gameObject);
		ShowMainScreen();
	}
	
	/// <summary>
	/// Resources.FindObjectsOfTypeAll also returns inactive screens. Each screen rebuilds its panel
	/// array before the list is stored.
	/// </summary>
	public void FindScreens()
	{
		pelsara_Screen[] iScreens = (pelsara_Screen[])Resources.FindObjectsOfTypeAll(typeof(pelsara_Screen));
		for(int i=0;i<iScreens.Length;i++)
		{
			iScreens[i].GetPanels();
		}
		m_Screens = iScreens;
	}
	
	/// <summary>
	/// Every manager refreshes its screen list, and this one destroys itself when more than one
	/// exists and it is not the instance, so one manager always remains.
	/// </summary>
	private void CheckForOtherInstances()
	{
		pelsara_PanelManager[] iPManagers = (pelsara_PanelManager[])Resources.FindObjectsOfTypeAll(typeof(pelsara_PanelManager));
		for(int i=0;i<iPManagers.Length;i++)
		{
			iPManagers[i].FindScreens();
		}
		if(iPManagers.Length > 1 && instance != this)
		{
			Destroy(gameObject);
		}
	}
	
	//###########################INSTANCS###########################
	
	public pelsara_Screen GetScreenInst(string _ScreenName)
	{
		// Linear search that returns the first screen whose name matches exactly. When none
		// matches, it logs a warning and returns null.
		int ilength = m_Screens.Length;
		for(int i=0;i<ilength;i++)
		{
			if(m_Screens[i].m_ScreenName == _ScreenName)
			{
				return m_Screens[i];
			}
		}
		
		Debug.LogWarning("Could not find Screen "+_ScreenName);
		return null;
	}
	
	/// <summary>
	/// Checks every screen that has the given name, not just the first, and returns the first panel
	/// in them whose name matches. Otherwise it returns null with a warning.
	/// </summary>
	public pelsara_Panel GetPanelInst(string _ScreenName, string _PanelName)
	{
		int ilength = m_Screens.Length;
		for(int i=0;i<ilength;i++)
		{
			if(m_Screens[i].m_ScreenName == _ScreenName)
			{
				int jlength = m_Screens[i].m_Panel.Length;
				for(int j=0;j<jlength;j++)
				{
					if(m_Screens[i].m_Panel[j].m_PanelName == _PanelName)
					{
						return m_Screens[i].m_Panel[j];
					}
				}
			}
		}
		
		Debug.LogWarning("Could not find Screen "+_ScreenName);
		return null;
	}
	
	/// <summary>
	/// Returns the index of the first screen with this name, or -1 with a warning.
	/// </summary>
	private int GetScreenIndex(string _ScreenName)
	{
		int ilength = m_Screens.Length;
		for(int i=0;i<ilength;i++)
		{
			if(m_Screens[i].m_ScreenName == _ScreenName)
			{
				return i;
			}
		}
		
		Debug.LogWarning("Counld not find Screen name "+_ScreenName);
		return -1;
	}
	
	/// <summary>
	/// Returns the index of the first matching panel within the given screen, or -1 with a warning.
	/// The screen index must be a valid position in m_Screens.
	/// </summary>
	private int GetPanelIndex(int _ScreenIndex, string _PanelName)
	{
		int ilength = m_Screens[_ScreenIndex].m_Panel.Length;
		for(int i=0;i<ilength;i++)
		{
			if(m_Screens[_ScreenIndex].m_Panel[i].m_PanelName == _PanelName)
			{
				return i;
			}
		}
		
		Debug.LogWarning("Counld not find Panel name "+_PanelName);
		return -1;
	}
	
	//###########################STATIC###########################
    public static void ShowScreen(string _ScreenName, string _PanelName, bool _Additional, bool _Queued, bool _AllQueued, bool _toggle)
	{
		// These static entry points forward to the lazily found instance, so they can be called
		// before any manager exists in the scene.
		instance.ShowScreenInst(_ScreenName, _PanelName, _Additional ,_Queued, _AllQueued, _toggle);
	}
	
	public static void HideScreen(string _ScreenName, string _PanelName, bool _Queued, bool _AllQueued, bool _toggle)
	{
		instance.HideScreenInst(_ScreenName, _PanelName, _Queued, _AllQueued, _toggle);
	}
	
	public static void HideAllScreens(bool _Instant)
	{
		// Passes no queueing and no forced hide, so panels that are already hidden and still are
		// left alone.
		instance.HideAllScreensInst(_Instant,false);
	}
	
	public static void TogglePanel(string _ScreenName, string _PanelName, bool _Additional, bool _Queued, bool _AllQueued)
	{
		instance.TogglePanelInst(_ScreenName,_PanelName,_Additional,_Queued,_AllQueued);
	}
	
	public static pelsara_Screen GetScreen(string _ScreenName)
	{
		return instance.GetScreenInst(_ScreenName);
	}
	
	public static pelsara_Panel GetPanel(string _ScreenName, string _PanelName)
	{
		return instance.GetPanelInst(_ScreenName, _PanelName);
	}
	
	//############################BASE############################
	public void ShowMainScreen()
	{
		// Null entries are skipped, and only the first screen flagged as main is shown. It is
		// shown additively with an empty panel name, so every one of its panels is selected and
		// nothing else is hidden first.
		int ilength = m_Screens.Length;
		for(int i=0;i<ilength;i++)
		{
			if(m_Screens[i]==null)
			{
				continue;
			}
			if(m_Screens[i].m_MainScreen)
			{
				ShowScreenInst(m_Screens[i].m_ScreenName,string.Empty,true,false,false,false);
				break;
			}
		}
	}
	
	public void ShowScreenInst(string _ScreenName, string _PanelName, bool _Additional, bool _Queued, bool _AllQueued, bool _toggle)
	{
		// A non-additive show first starts unqueued hides for every shown or moving panel, and
		// only then adds the new screen's entries.
		if(!_Additional)
		{
			HideAllScreens(false);
		}
		int ilength = m_Screens.Length;
		for(int i=0;i<ilength;i++)
		{
			if(m_Screens[i].m_ScreenName == _ScreenName)
			{
				// The screen-level message is sent once per matching screen before its panels are
				// checked, even if every panel then turns out to be skipped.
				if(m_Screens[i].m_CallFunctions && m_Screens[i].m_CallOnShow != string.Empty && m_Screens[i].m_CallTarget != null)
				{
					m_Screens[i].m_CallTarget.SendMessage(m_Screens[i].m_CallOnShow);	
				}
				int jlength = m_Screens[i].m_Panel.Length;
				for(int j=0;j<jlength;j++)
				{
					// Skips a panel that is fully shown and still, unless this is a toggle request
					// and the panel's toggle state is off. A panel that is mid-animation always
					// passes, so its motion can be reversed.
					if((m_Screens[i].m_Panel[j].m_Shown && !IsPanelMoving(i,j)) && (!_toggle || _toggle&&m_Screens[i].m_Panel[j].m_ToggleState))
					{
						continue;
					}
					// An empty panel name or "all" selects every panel of the screen.
					if(m_Screens[i].m_Panel[j].m_PanelName == _PanelName || _PanelName == string.Empty || _PanelName == "all")
					{
						// Only panel 0 carries the queued flag, and the other panels are added
						// after it. A queued entry stops MovePanels from reaching anything behind
						// it, so panel 0 holds the whole group back until earlier entries finish,
						// and then the group moves together. With _AllQueued, every panel waits
						// for the one before it, so they play one after another.
						if(j == 0 || _AllQueued)
						{
							AddToMovePanels(new pelsara_MovingScreens(i,j,true,m_Screens[i].m_Panel[j].m_Duration,_Queued,_toggle));
						}
						else
						{
							AddToMovePanels(new pelsara_MovingScreens(i,j,true,m_Screens[i].m_Panel[j].m_Duration,false,_toggle));
						}
					}
				}
			}
		}
	}
	
	public void HideScreenInst(string _ScreenName, string _PanelName, bool _Queued, bool _AllQueued, bool _toggle)
	{
		int ilength = m_Screens.Length;
		// Walks screens and panels from last to first, so the highest panel enters the list first.
		// When queued, panel 0 is added last and waits until the other panels, and anything queued
		// earlier, have finished.
		for(int i=ilength-1;i>=0;i--)
		{
			if(m_Screens[i].m_ScreenName == _ScreenName)
			{
				if(m_Screens[i].m_CallFunctions && m_Screens[i].m_CallOnHide != string.Empty && m_Screens[i].m_CallTarget != null)
				{
					m_Screens[i].m_CallTarget.SendMessage(m_Screens[i].m_CallOnHide);	
				}
					
				int jlength = m_Screens[i].m_Panel.Length;
				for(int j=jlength-1;j>=0;j--)
				{	
					// Skips panels that are hidden and still. A panel that is still showing is
					// passed on so its show can be reversed.
					if(!m_Screens[i].m_Panel[j].m_Shown && !IsPanelMoving(i,j))
					{
						continue;
					}
					if(m_Screens[i].m_Panel[j].m_PanelName == _PanelName || _PanelName == string.Empty || _PanelName == "all")
					{
						if(j == 0 || _AllQueued)
						{
							AddToMovePanels(new pelsara_MovingScreens(i,j,false,m_Screens[i].m_Panel[j].m_Duration,_Queued,_toggle));
						}
						else
						{
							AddToMovePanels(new pelsara_MovingScreens(i,j,false,m_Screens[i].m_Panel[j].m_Duration,false,_toggle));
						}
					}
				}
			}
		}
	}
    
	public void HideAllScreensInst(bool _Instant, bool _Queued, bool _SaveHide = false)
	{
		int ilength = m_Screens.Length;
		for(int i=0;i<ilength;i++)
		{
			if(m_Screens[i]==null)
			{
				continue;
			}
			int jlength = m_Screens[i].m_Panel.Length;
			for(int j=0;j<jlength;j++)
			{	
				// This test reduces to: not shown, not moving, and _SaveHide false. With _SaveHide
				// true every panel is processed, which is how Start pushes panels already marked
				// hidden to their off pose.
				if(!m_Screens[i].m_Panel[j].m_Shown && ((m_Screens[i].m_Panel[j].m_Shown || !_SaveHide) && !IsPanelMoving(i,j)))
				{
					continue;
				}
				// An instant hide writes the off pose, alpha and shown flag directly and
				// deactivates the object. It sends no callbacks and does not touch
				// m_MovingScreens.
				if(_Instant)
				{
					m_Screens[i].m_Panel[j].m_Panel.cachedTransform.localPosition = m_Screens[i].m_Panel[j].m_PositionOffScreen;
					m_Screens[i].m_Panel[j].m_Panel.cachedTransform.localRotation = m_Screens[i].m_Panel[j].m_RotationOffScreen;
					m_Screens[i].m_Panel[j].m_Panel.cachedTransform.localScale = m_Screens[i].m_Panel[j].m_ScaleOffScreen;
					m_Screens[i].m_Panel[j].m_Panel.alpha = m_Screens[i].m_Panel[j].m_AlphaOffScreen;
					m_Screens[i].m_Panel[j].m_Panel.cachedGameObject.SetActive(false);
					m_Screens[i].m_Panel[j].m_Shown = false;
				}
				else
				{
					AddToMovePanels(new pelsara_MovingScreens(i,j,false,m_Screens[i].m_Panel[j].m_Duration,_Queued,false));
				}
			}
		}
	}
	
	/// <summary>
	/// Decides between reversing, hiding and showing based on the panel's flag and whether it is
	/// moving. For entries added through AddToMovePanels, a set flag while moving means a hide is
	/// running, so the request reverses it to a show. A clear flag while moving means a show is
	/// running and is reversed to a hide. A panel that is still simply flips.
	/// </summary>
	public void TogglePanelInst(string _ScreenName, string _PanelName, bool _Additional, bool _Queued, bool _AllQueued)
	{
		pelsara_Panel mPanel = GetPanel(_ScreenName,_PanelName);
		if(mPanel == null)
		{
			Debug.LogError("Could not find Panel '"+_PanelName+"' on Screen '"+_ScreenName+"'");
			return;
		}
		
		if(!mPanel.m_ExtraToggleState)
		{
			if(mPanel.m_Shown)
			{
				if(IsPanelMoving(_ScreenName,_PanelName))
				{
					ShowScreen(_ScreenName,_PanelName,_Additional,_Queued,_AllQueued,false);
				}
				else
				{
					HideScreen(_ScreenName,_PanelName,_Queued,_AllQueued,false);
				}
			}
			else
			{
				if(IsPanelMoving(_ScreenName,_PanelName))
				{
					HideScreen(_ScreenName,_PanelName,_Queued,_AllQueued,false);
				}
				else
				{
					ShowScreen(_ScreenName,_PanelName,_Additional,_Queued,_AllQueued,false);
				}
			}
		}
		else
		{
			// Panels with an extra toggle state use the same table, keyed on shown-and-toggled.
			// They send toggle requests that move between the toggle-off and on-screen poses.
			if(mPanel.m_Shown&&mPanel.m_ToggleState)
			{
				if(IsPanelMoving(_ScreenName,_PanelName))
				{
					ShowScreen(_ScreenName,_PanelName,_Additional,_Queued,_AllQueued,true);
				}
				else
				{
					HideScreen(_ScreenName,_PanelName,_Queued,_AllQueued,true);
				}
			}
			else
			{
				if(IsPanelMoving(_ScreenName,_PanelName))
				{
					HideScreen(_ScreenName,_PanelName,_Queued,_AllQueued,true);
				}
				else
				{
					ShowScreen(_ScreenName,_PanelName,_Additional,_Queued,_AllQueued,true);
				}
			}
		}
	}
	
	private void AddToMovePanels(pelsara_MovingScreens MovingScreen)
	{
		// A panel being shown is activated before it moves, so it is visible from its first frame.
		// Hides leave the panel active until MovePanels finishes them.
		if(MovingScreen.m_Show)
		{
			m_Screens[MovingScreen.m_ScreenIndex].m_Panel[MovingScreen.m_PanelIndex].m_Panel.cachedGameObject.SetActive(true);
		}
		
		//Call Execute Message
		if(MovingScreen.m_Show)
		{
			if(m_Screens[MovingScreen.m_ScreenIndex].m_Panel[MovingScreen.m_PanelIndex].m_CallFunctions && m_Screens[MovingScreen.m_ScreenIndex].m_Panel[MovingScreen.m_PanelIndex].m_CallOnShow != string.Empty && m_Screens[MovingScreen.m_ScreenIndex].m_Panel[MovingScreen.m_PanelIndex].m_CallTarget != null)
			{
				m_Screens[MovingScreen.m_ScreenIndex].m_Panel[MovingScreen.m_PanelIndex].m_CallTarget.SendMessage(m_Screens[MovingScreen.m_ScreenIndex].m_Panel[MovingScreen.m_PanelIndex].m_CallOnShow);
			}
		}
		else if(m_Screens[MovingScreen.m_ScreenIndex].m_Panel[MovingScreen.m_PanelIndex].m_CallFunctions && m_Screens[MovingScreen.m_ScreenIndex].m_Panel[MovingScreen.m_PanelIndex].m_CallOnHide != string.Empty && m_Screens[MovingScreen.m_ScreenIndex].m_Panel[MovingScreen.m_PanelIndex].m_CallTarget != null)
		{
			m_Screens[MovingScreen.m_ScreenIndex].m_Panel[MovingScreen.m_PanelIndex].m_CallTarget.SendMessage(m_Screens[MovingScreen.m_ScreenIndex].m_Panel[MovingScreen.m_PanelIndex].m_CallOnHide);
		}
		
		// The show or hide message above has already been sent when this check runs. An entry for
		// the same panel with the same direction and toggle kind makes the request return here. An
		// opposite entry is replaced, and the new entry starts from the panel's current pose so
		// the motion reverses without a jump.
		pelsara_MovingScreens mRemove = null;
		int ilength = m_MovingScreens.Count;
		for(int i=0;i<ilength;i++)
		{
			if(m_MovingScreens[i].m_ScreenIndex == MovingScreen.m_ScreenIndex && m_MovingScreens[i].m_PanelIndex == MovingScreen.m_PanelIndex)
			{
				if(m_MovingScreens[i].m_Show == MovingScreen.m_Show && m_MovingScreens[i].m_Toggle == MovingScreen.m_Toggle)
				{
					return;
				}
				// CalcCurrDuration returns the fraction of the way from the off pose, and a show
				// uses that fraction as its start time. For example, 0.3 of a 2 second duration
				// starts the show at 0.6 seconds.
				MovingScreen.m_CurrDuration = CalcCurrDuration(MovingScreen);
				if(MovingScreen.m_CurrDuration != 0)
				{
					//Show or hide?
					if(!MovingScreen.m_Show)
					{
						// The fraction is measured from the off pose, so a hide starts at its
						// complement. For example, a panel 30% of the way from its off pose starts
						// the hide at 0.7 of its duration.
						MovingScreen.m_CurrDuration = 1-MovingScreen.m_CurrDuration;
					}
					MovingScreen.m_CurrDuration *= MovingScreen.m_Duration;
				}
				else
				{
					// When the pose yields no fraction, the time already spent is mirrored
					// instead. For example, a 2 second panel whose old entry had run 0.5 seconds
					// starts the new entry at 1.5.
					MovingScreen.m_CurrDuration = m_Screens[MovingScreen.m_ScreenIndex].m_Panel[MovingScreen.m_PanelIndex].m_Duration - m_MovingScreens[i].m_CurrDuration;
				}
				// Flipping the flag of the replaced panel keeps "flag set while moving" meaning
				// that a hide is running. TogglePanelInst and the pose choice in MovePanels both
				// read the flag this way.
				if(MovingScreen.m_Toggle)
				{
					m_Screens[m_MovingScreens[i].m_ScreenIndex].m_Panel[m_MovingScreens[i].m_PanelIndex].m_ToggleState = !m_Screens[m_MovingScreens[i].m_ScreenIndex].m_Panel[m_MovingScreens[i].m_PanelIndex].m_ToggleState;
				}
				else
				{
					m_Screens[m_MovingScreens[i].m_ScreenIndex].m_Panel[m_MovingScreens[i].m_PanelIndex].m_Shown = !m_Screens[m_MovingScreens[i].m_ScreenIndex].m_Panel[m_MovingScreens[i].m_PanelIndex].m_Shown;
				}
				mRemove = m_MovingScreens[i];
			}
		}
		
		// Adding before removing the replaced entry keeps the count above one during a reversal. A
		// new MovePanels coroutine is therefore started only when the list really was empty.
		m_MovingScreens.Add(MovingScreen);	
		if(m_MovingScreens.Count == 1)
		{
			StartCoroutine(MovePanels());	
		}
		
		if(mRemove!=null)
		{
			m_MovingScreens.Remove(mRemove);
		}
	}
	
	public bool IsPanelMoving(string _ScreenName, string _PanelName)
	{
		// Converts the names to indices with the lookup helpers and then checks the moving list.
		int iScreen = GetScreenIndex(_ScreenName);
		int iPanel = GetPanelIndex(iScreen,_PanelName);
		return IsPanelMoving(iScreen,iPanel);
	}
	
	public bool IsPanelMoving(int _ScreenIndex, int _PanelIndex)
	{
		// Returns true for any entry that targets the panel, whether it is running or still
		// waiting behind a queued entry.
		int ilength = m_MovingScreens.Count;
		for(int i=0;i<ilength;i++)
		{
			if(m_MovingScreens[i].m_ScreenIndex == _ScreenIndex && m_MovingScreens[i].m_PanelIndex == _PanelIndex)
			{
				return true;	
			}
		}
		return false;
	}
	
	IEnumerator MovePanels()
	{
		// A single coroutine steps each reachable entry once per frame and exits when the list
		// empties.
		while(m_MovingScreens.Count > 0)
		{
			int ilength = m_MovingScreens.Count;
			for(int i=0;i<ilength;i++)
			{
				// A queued entry only runs from the front of the list. Breaking here also holds
				// back every entry added after it until it reaches index 0.
				if(m_MovingScreens[i].m_Queued && i!=0)
				{
					break;	
				}
				
				// An entry whose screen is gone is skipped but stays in the list.
				if(m_Screens[m_MovingScreens[i].m_ScreenIndex]==null)
				{
					continue;
				}
				
				pelsara_Panel mPanel = m_Screens[m_MovingScreens[i].m_ScreenIndex].m_Panel[m_MovingScreens[i].m_PanelIndex];

				Vector3 vPosOffScreen;
				Quaternion qRotOffScreen;
				float fAlphaOff;
				Vector3 vScaleOffScreen;
				
				// Toggle entries on panels with an extra toggle state use the toggle-off pose as
				// their off end. They move between that pose and the on-screen pose instead of
				// leaving the screen.
				if(mPanel.m_ExtraToggleState && m_MovingScreens[i].m_Toggle)
				{
					vPosOffScreen = mPanel.m_PositionToggleOff;
					qRotOffScreen = mPanel.m_RotationToggleOff;
					fAlphaOff = mPanel.m_AlphaToggleOff;	
					vScaleOffScreen = mPanel.m_ScaleToggleOff;
				}
				else
				{
					vPosOffScreen = mPanel.m_PositionOffScreen;
					qRotOffScreen = mPanel.m_RotationOffScreen;
					fAlphaOff = mPanel.m_AlphaOffScreen;	
					vScaleOffScreen = mPanel.m_ScaleOffScreen;
				}
				
				Vector3 vPosOnScreen;
				Quaternion qRotOnScreen;
				float fAlphaOn;
				Vector3 vScaleOnScreen;
				
				if(mPanel.m_ExtraToggleState)
				{
					// When the toggle state is off and the entry brings a hidden panel in or takes
					// a shown panel out, the on end becomes the toggle-off pose. Such a panel
					// therefore enters and leaves through that intermediate pose.
					if( (!mPanel.m_ToggleState && m_MovingScreens[i].m_Show && !mPanel.m_Shown) || (!mPanel.m_ToggleState && !m_MovingScreens[i].m_Show && mPanel.m_Shown) )
					{
						vPosOnScreen = mPanel.m_PositionToggleOff;
						qRotOnScreen = mPanel.m_RotationToggleOff;
						fAlphaOn = mPanel.m_AlphaToggleOff;	
						vScaleOnScreen = mPanel.m_ScaleToggleOff;
					}
					else
					{
						vPosOnScreen = mPanel.m_PositionOnScreen;
						qRotOnScreen = mPanel.m_RotationOnScreen;
						fAlphaOn = mPanel.m_AlphaOnScreen;	
						vScaleOnScreen = mPanel.m_ScaleOnScreen;
					}
				}
				else
				{
					vPosOnScreen = mPanel.m_PositionOnScreen;
					qRotOnScreen = mPanel.m_RotationOnScreen;
					fAlphaOn = mPanel.m_AlphaOnScreen;		
					vScaleOnScreen = mPanel.m_ScaleOnScreen;
				}
	
				if(m_MovingScreens[i].m_Show)
				{
					// The curve is sampled at elapsed over duration, and the same value drives all
					// four properties. For example, 0.5 seconds of a 2 second duration evaluates
					// m_MoveCurve at 0.25.
					if(m_MovingScreens[i].m_CurrDuration < m_MovingScreens[i].m_Duration)
					{				
						mPanel.m_Panel.cachedTransform.localPosition = Vector3.Lerp(vPosOffScreen,vPosOnScreen,mPanel.m_MoveCurve.Evaluate(m_MovingScreens[i].m_CurrDuration / m_MovingScreens[i].m_Duration));
						mPanel.m_Panel.cachedTransform.localRotation = Quaternion.Lerp(qRotOffScreen,qRotOnScreen,mPanel.m_MoveCurve.Evaluate(m_MovingScreens[i].m_CurrDuration / m_MovingScreens[i].m_Duration));
						mPanel.m_Panel.alpha = Mathf.Lerp(fAlphaOff,fAlphaOn,mPanel.m_MoveCurve.Evaluate(m_MovingScreens[i].m_CurrDuration / m_MovingScreens[i].m_Duration));
						mPanel.m_Panel.cachedTransform.localScale = Vector3.Lerp(vScaleOffScreen,vScaleOnScreen,mPanel.m_MoveCurve.Evaluate(m_MovingScreens[i].m_CurrDuration / m_MovingScreens[i].m_Duration));
					}
					else
					{
						// At or past the duration, the exact end pose is set, then the matching
						// flag, then the after-show message, and finally the entry is removed.
						mPanel.m_Panel.cachedTransform.localPosition = vPosOnScreen;
						mPanel.m_Panel.cachedTransform.localRotation = qRotOnScreen;
						mPanel.m_Panel.alpha = fAlphaOn;
						mPanel.m_Panel.cachedTransform.localScale = vScaleOnScreen;
						if(m_MovingScreens[i].m_Toggle)
						{
							mPanel.m_ToggleState = true;
						}
						else
						{
							mPanel.m_Shown = true;
						}
						
						if(m_Screens[m_MovingScreens[i].m_ScreenIndex].m_Panel[m_MovingScreens[i].m_PanelIndex].m_CallFunctions && m_Screens[m_MovingScreens[i].m_ScreenIndex].m_Panel[m_MovingScreens[i].m_PanelIndex].m_CallAfterShow != string.Empty && m_Screens[m_MovingScreens[i].m_ScreenIndex].m_Panel[m_MovingScreens[i].m_PanelIndex].m_CallTarget != null)
						{
							m_Screens[m_MovingScreens[i].m_ScreenIndex].m_Panel[m_MovingScreens[i].m_PanelIndex].m_CallTarget.SendMessage(m_Screens[m_MovingScreens[i].m_ScreenIndex].m_Panel[m_MovingScreens[i].m_PanelIndex].m_CallAfterShow);
						}
						m_MovingScreens.RemoveAt(i);
						// Stepping back one slot lets the loop's increment land on the entry that
						// moved into this slot. At slot 0 there is no step back, so that entry
						// waits until the next frame. Updating ilength keeps the loop inside the
						// shortened list.
						if(i!=0)
						{
							i--;
						}
						ilength = m_MovingScreens.Count;
						continue;
					}
				}
				else
				{
					if(m_MovingScreens[i].m_CurrDuration < m_MovingScreens[i].m_Duration)
					{	
						mPanel.m_Panel.cachedTransform.localPosition = Vector3.Lerp(vPosOnScreen,vPosOffScreen,mPanel.m_MoveCurve.Evaluate(m_MovingScreens[i].m_CurrDuration / m_MovingScreens[i].m_Duration));
						mPanel.m_Panel.cachedTransform.localRotation = Quaternion.Lerp(qRotOnScreen,qRotOffScreen,mPanel.m_MoveCurve.Evaluate(m_MovingScreens[i].m_CurrDuration / m_MovingScreens[i].m_Duration));
						mPanel.m_Panel.alpha = Mathf.Lerp(fAlphaOn,fAlphaOff,mPanel.m_MoveCurve.Evaluate(m_MovingScreens[i].m_CurrDuration / m_MovingScreens[i].m_Duration));
						mPanel.m_Panel.cachedTransform.localScale = Vector3.Lerp(vScaleOnScreen,vScaleOffScreen,mPanel.m_MoveCurve.Evaluate(m_MovingScreens[i].m_CurrDuration / m_MovingScreens[i].m_Duration));
					}
					else
					{
						mPanel.m_Panel.cachedTransform.localPosition = vPosOffScreen;
						mPanel.m_Panel.cachedTransform.localRotation = qRotOffScreen;
						mPanel.m_Panel.alpha = fAlphaOff;
						mPanel.m_Panel.cachedTransform.localScale = vScaleOffScreen;
						if(m_MovingScreens[i].m_Toggle)
						{
							mPanel.m_ToggleState = false;
						}
						else
						{
							mPanel.m_Shown = false;
						}
						
						if(m_Screens[m_MovingScreens[i].m_ScreenIndex].m_Panel[m_MovingScreens[i].m_PanelIndex].m_CallFunctions && m_Screens[m_MovingScreens[i].m_ScreenIndex].m_Panel[m_MovingScreens[i].m_PanelIndex].m_CallAfterHide != string.Empty && m_Screens[m_MovingScreens[i].m_ScreenIndex].m_Panel[m_MovingScreens[i].m_PanelIndex].m_CallTarget != null)
						{
							m_Screens[m_MovingScreens[i].m_ScreenIndex].m_Panel[m_MovingScreens[i].m_PanelIndex].m_CallTarget.SendMessage(m_Screens[m_MovingScreens[i].m_ScreenIndex].m_Panel[m_MovingScreens[i].m_PanelIndex].m_CallAfterHide);
						}
						// A toggle hide ends at the toggle-off pose, which stays visible, so only
						// plain hides deactivate the object.
						if(!m_MovingScreens[i].m_Toggle)
						{
							mPanel.m_Panel.cachedGameObject.SetActive(false);
						}
						m_MovingScreens.RemoveAt(i);
						if(i!=0)
						{
							i--;
						}
						ilength = m_MovingScreens.Count;
						continue;
					}
				}
				// Only entries that are still moving get time added, because finished entries
				// leave through continue above.
				if(m_UseFixedDeltaTime)
				{
					m_MovingScreens[i].m_CurrDuration += Time.fixedDeltaTime;
				}
				else
				{
					m_MovingScreens[i].m_CurrDuration += Time.deltaTime;
				}
			}
			yield return null;
		}
		yield return null;
	}
	
	/// <summary>
	/// Returns how far a panel sits from its off pose toward its on pose, as a fraction. Rotation
	/// is checked only if the positions match, and scale only if the rotations match too. On each
	/// axis that changes, the fraction is |current − off| / |off − on|, keeping the largest. For
	/// example, off x 0, on x 100 and current x 30 give 0.3. The result is 0 at the off pose or
	/// when nothing differs.
	/// </summary>
	float CalcCurrDuration(pelsara_MovingScreens _MP)
	{
		float retVal = 0;
		float checkVal;
		
		//Get the real start- and end-postions
		pelsara_Panel mPanel = m_Screens[_MP.m_ScreenIndex].m_Panel[_MP.m_PanelIndex];
		
		Vector3 PosOff, PosOn;
		Vector3 RotOff, RotOn;
		Vector3 ScaleOff, ScaleOn;
		
		if(mPanel.m_ExtraToggleState && _MP.m_Toggle)
		{
			PosOff = mPanel.m_PositionToggleOff;
			RotOff = mPanel.m_RotationToggleOff.eulerAngles;
			ScaleOff = mPanel.m_ScaleToggleOff;
		}
		else
		{
			PosOff = mPanel.m_PositionOffScreen;
			RotOff = mPanel.m_RotationOffScreen.eulerAngles;
			ScaleOff = mPanel.m_ScaleOffScreen;
		}
		
		if(mPanel.m_ExtraToggleState)
		{
			// Uses the toggle-off pose as the on end in the same case as MovePanels, but only when
			// this is not a toggle entry on the panel and the panel is not already moving. A plain
			// show of a hidden, untoggled panel always uses it.
			if( ( (!mPanel.m_ToggleState && _MP.m_Show && !mPanel.m_Shown) || 
			    (!mPanel.m_ToggleState && !_MP.m_Show && mPanel.m_Shown) ) &&
			   	((!(mPanel.m_ExtraToggleState && _MP.m_Toggle)) && !IsPanelMoving(_MP.m_ScreenIndex, _MP.m_PanelIndex)) ||
			    (!mPanel.m_ToggleState && _MP.m_Show && !mPanel.m_Shown) )
			{
				PosOn = mPanel.m_PositionToggleOff;
				RotOn = mPanel.m_RotationToggleOff.eulerAngles;
				ScaleOn = mPanel.m_ScaleToggleOff;
			}
			else
			{
				PosOn = mPanel.m_PositionOnScreen;
				RotOn = mPanel.m_RotationOnScreen.eulerAngles;
				ScaleOn = mPanel.m_ScaleOnScreen;
			}
		}
		else
		{
			PosOn = mPanel.m_PositionOnScreen;
			RotOn = mPanel.m_RotationOnScreen.eulerAngles;
			ScaleOn = mPanel.m_ScaleOnScreen;
		}
		
		// Rounding keeps float noise from the quaternion-to-Euler conversion, such as 89.99999
		// against 90, from counting as a rotation difference.
		RotOn = RoundVector(RotOn);
		RotOff = RoundVector(RotOff);
		
		if(PosOn != PosOff)
		{
			Vector3 vDirection = (PosOff-PosOn).normalized;
			Vector3 vCurr = mPanel.m_Panel.cachedTransform.localPosition;
			vCurr = vCurr - PosOff;
			
			// A zero direction component means the axis does not change along the path, which also
			// keeps the divisor from being zero.
			if(vDirection.x != 0 && vCurr.x != 0)
			{
				checkVal = Mathf.Abs(vCurr.x/(PosOff.x-PosOn.x));
				if(checkVal > retVal)
				{
					retVal = checkVal;	
				}
			}
			if(vDirection.y != 0 && vCurr.y != 0)
			{
				checkVal = Mathf.Abs(vCurr.y/(PosOff.y-PosOn.y));
				if(checkVal > retVal)
				{
					retVal = checkVal;	
				}
			}
			if(vDirection.z != 0 && vCurr.z != 0)
			{
				checkVal = Mathf.Abs(vCurr.z/(PosOff.z-PosOn.z));
				if(checkVal > retVal)
				{
					retVal = checkVal;	
				}
			}
		}
		else if(RotOn != RotOff)
		{
			Vector3 vDirection = (RotOff-RotOn).normalized;
			Vector3 vCurr = mPanel.m_Panel.cachedTransform.localRotation.eulerAngles;
			vCurr = vCurr - RotOff;
			
			if(vDirection.x != 0 && vCurr.x != 0)
			{
				checkVal = Mathf.Abs(vCurr.x/(RotOff.x-RotOn.x));
				if(checkVal > retVal)
				{
					retVal = checkVal;	
				}
			}
			if(vDirection.y != 0 && vCurr.y != 0)
			{
				checkVal = Mathf.Abs(vCurr.y/(RotOff.y-RotOn.y));
				if(checkVal > retVal)
				{
					retVal = checkVal;	
				}
			}
			if(vDirection.z != 0 && vCurr.z != 0)
			{
				checkVal = Mathf.Abs(vCurr.z/(RotOff.z-RotOn.z));
				if(checkVal > retVal)
				{
					retVal = checkVal;	
				}
			}
		}
		else if(ScaleOn != ScaleOff)
		{
			Vector3 vDirection = (ScaleOff-ScaleOn).normalized;
			Vector3 vCurr = mPanel.m_Panel.cachedTransform.localScale;
			vCurr = vCurr - ScaleOff;
			
			if(vDirection.x != 0 && vCurr.x != 0)
			{
				checkVal = Mathf.Abs(vCurr.x/(ScaleOff.x-ScaleOn.x));
				if(checkVal > retVal)
				{
					retVal = checkVal;	
				}
			}
			if(vDirection.y != 0 && vCurr.y != 0)
			{
				checkVal = Mathf.Abs(vCurr.y/(ScaleOff.y-ScaleOn.y));
				if(checkVal > retVal)
				{
					retVal = checkVal;	
				}
			}
			if(vDirection.z != 0 && vCurr.z != 0)
			{
				checkVal = Mathf.Abs(vCurr.z/(ScaleOff.z-ScaleOn.z));
				if(checkVal > retVal)
				{
					retVal = checkVal;	
				}
			}
		}
		
		return retVal;
	}
	
	Vector3 RoundVector(Vector3 _Vect3)
	{
		// Rounds each component to three decimals, so 1.23456 becomes 1.235.
		_Vect3.x = Mathf.Round(_Vect3.x*1000)/1000;
		_Vect3.y = Mathf.Round(_Vect3.y*1000)/1000;
		_Vect3.z = Mathf.Round(_Vect3.z*1000)/1000;
		return _Vect3;
	}
}

/// <summary>
/// Describes one animation request: indices into m_Screens and its panel array, the direction,
/// total seconds and elapsed seconds. Elapsed starts at 0 unless AddToMovePanels sets a reversal
/// start. It also records whether the entry waits for the front of the list and whether it changes
/// the toggle state instead of the shown state.
/// </summary>
[Serializable]
public class pelsara_MovingScreens
{
	public int m_ScreenIndex;
	public int m_PanelIndex;
	public bool m_Show;
	public float m_Duration;
	public float m_CurrDuration;
	public bool m_Queued;
	public bool m_Toggle;
	
	public pelsara_MovingScreens(int _ScreenIndex, int _PanelIndex, bool _Show, float _Duration, bool _Queued, bool _toggle = false)
	{
		m_ScreenIndex = _ScreenIndex;
		m_PanelIndex = _PanelIndex;
		m_Show = _Show;
		m_Duration = _Duration;
		m_Queued = _Queued;
		m_Toggle = _toggle;
	}
}
