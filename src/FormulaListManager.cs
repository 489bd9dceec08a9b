/*
 * Keeps named formula profiles in memory and stores them as indented JSON in a file under the
 * persistent data path. Start loads that file, and falls back to one built-in profile when the
 * file is absent or yields no list. currentProfile selects the profile that AddFormula and the UI
 * act on. Adding or removing a profile writes the whole list back through SaveAll, which also runs
 * on application quit.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

public class FormulaListManager : MonoBehaviour
{
    public GameObject            prefab;
	public List<FormulaProfile>  Profiles;
	/// <summary>
	/// Index into Profiles; it is not bounds-checked here, so code that changes Profiles must keep
	/// it in range.
	/// </summary>
	public int                   currentProfile;
	public string                filename = "Formulas.txt";
	
	public FormulaListManager()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
		Debug.Log("Checking for :" + Path.Combine(Application.persistentDataPath, filename));
		// A missing file goes straight to the default profile; a file that yields no list does
		// too, after the error log.
		if(File.Exists(Path.Combine(Application.persistentDataPath, filename)))
		{
			Debug.Log("Loading Profiles...");
			LoadAllFormulas();
			if(Profiles != null)
			{
				return;
			}
			Debug.LogError("Problems loading formulas.  Building a default profile.");
		}
		SetupDefaultProfile();
	}

	/// <summary>
	/// Replaces Profiles with one profile holding one example formula and selects it; nothing is
	/// saved until SaveAll runs.
	/// </summary>
	void SetupDefaultProfile () {
		Debug.Log("Setting up default profile");
		Profiles = new List<FormulaProfile>();

		FormulaProfile fp = new FormulaProfile();
		fp.Name = "Default";
		fp.Formulas = new List<FormulaItem>();

		FormulaItem fiStat = new FormulaItem();
		fiStat.Name = "Stat Roll";
		fiStat.Formula = "4d6k3";
		fiStat.Type = "Example";
		fiStat.Desc = "Roll four 6-sided and keep highest 3";
		fp.Formulas.Add(fiStat);

		Profiles.Add(fp);
		currentProfile = 0;
	}
	
	void LoadAllFormulas ()
	{
		StreamReader sr = new StreamReader(Path.Combine(Application.persistentDataPath, filename));
		string json = sr.ReadToEnd();
		sr.Close();
		try
		{
			// A JSON null literal also yields null here, which Start handles the same way as a
			// parse failure.
			Profiles = JsonConvert.DeserializeObject<List<FormulaProfile>>(json);
		}
		catch(JsonException)
		{
			Profiles = null;
		}
	}
	
	public void AddFormula(FormulaItem fi)
	{
		// Changes memory only; the file is updated by a later SaveAll.
		Profiles[currentProfile].Formulas.Add(fi);
	}
	
	public void AddProfile(string name)
	{
		GoogleUniversalAnalytics.Instance.sendEventHit("FormulaListManager", "AddProfile-Name");

		FormulaProfile fp = new FormulaProfile();
		fp.Name = name;
		fp.Formulas = new List<FormulaItem>();
		Profiles.Add(fp);
		SaveAll();
	}

	public void AddProfile(FormulaProfile fp)
	{
		GoogleUniversalAnalytics.Instance.sendEventHit("FormulaListManager", "AddProfile-Formula");

		//See if this profile name already exists
		for(int i=0;i<Profiles.Count;i++)
		{
			if(Profiles[i].Name == fp.Name)
			{
				Debug.Log("Removing profile " + Profiles[i].Name);
				Profiles.RemoveAt(i);
				// currentProfile follows its profile; a replaced current profile stays current.
				if(currentProfile > i)
				{
					currentProfile--;
				}
				else if(currentProfile == i)
				{
					// Example: with three profiles and currentProfile 1, replacing index 1 leaves
					// two, so currentProfile becomes 2, the index the appended profile takes.
					currentProfile = Profiles.Count;
				}
				break;
			}
		}
		Profiles.Add(fp);
		SaveAll();
	}
	
	public void RemoveProfile(string name)
	{
		for(int i=0;i<Profiles.Count;i++)
		{
			if(Profiles[i].Name == name)
			{
				// Removing the current profile falls back to index 0; removing one before it
				// shifts the index down so it keeps pointing at the same profile.
				if(currentProfile == i)
				{
					currentProfile = 0;
				}
				else if(currentProfile > i)
				{
					currentProfile--;
				}
				Debug.Log("Removing profile " + Profiles[i].Name );
				GoogleUniversalAnalytics.Instance.sendEventHit("FormulaListManager", "RemoveProfile");
				Profiles.RemoveAt(i);
				break;
			}
		}
		// An emptied list is refilled with the default profile so that index 0 stays valid.
		if(Profiles.Count == 0)
		{
			SetupDefaultProfile();
		}
		SaveAll();
	}
	
	void OnApplicationQuit()
	{
		SaveAll();
	}
	
	public void SaveAll()
	{
		string json = JsonConvert.SerializeObject(Profiles, Formatting.Indented);
		StreamWriter sw = new StreamWriter(Path.Combine(Application.persistentDataPath, filename));
		sw.Write(json);
		sw.Close();
	}
}
