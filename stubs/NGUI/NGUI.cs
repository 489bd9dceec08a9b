// Stand-in for the NGUI library: the widgets the scripts use, keeping their texts and layout;
// nothing is drawn and no sound is played.
using System.Collections.Generic;
using UnityEngine;

public class UIRect : MonoBehaviour
{
	// The nearest NGUI widget or panel above this one.
	public UIRect parent
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				UIRect r = t.GetComponent<UIRect>();
				if (r != null)
					return r;
			}
			return null;
		}
	}
}

public class UIWidget : UIRect
{
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UIInput : MonoBehaviour
{
	string mValue = string.Empty;
	public bool isSelected;

	// As in NGUI, the label on the input's object shows what is typed.
	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value;
			UILabel label = GetComponent<UILabel>();
			if (label != null)
				label.text = value;
		}
	}
}

public class UIPanel : UIRect
{
	public float alpha = 1f;

	public Transform cachedTransform { get { return transform; } }

	public GameObject cachedGameObject { get { return gameObject; } }
}

public class UIGrid : MonoBehaviour
{
	public float cellHeight = 200f;

	// Lays the children out one under another, in order.
	public void Reposition()
	{
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).localPosition = new Vector3(0, -i * cellHeight, 0);
	}

	public Transform GetChild(int index)
	{
		return transform.GetChild(index);
	}
}

public class UITextList : MonoBehaviour
{
	public List<string> paragraphs = new List<string>();

	public void Add(string text)
	{
		paragraphs.Add(text);
	}

	public void Clear()
	{
		paragraphs.Clear();
	}
}

public class UIPopupList : MonoBehaviour
{
	public string value;
}

public static class NGUITools
{
	// A copy of the prefab under parent.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab, new Vector3(), Quaternion.identity);
		go.name = prefab.name;
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3();
		return go;
	}

	// No audio device here.
	public static void PlaySound(AudioClip clip, float volume, float pitch = 1f)
	{
	}
}
