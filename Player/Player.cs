// The program's start: does the host's part that Unity does on a phone. It builds a scene in
// code, runs the frames of the UnityEngine stand-in and turns typed commands into taps and keys.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

// NGUI's click event set in the inspector: a tap on this object calls a method of another one.
public class Wire : MonoBehaviour
{
	public Action call;

	void OnClick() { call(); }
}

public static class Player
{
	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "Main");
		Console.WriteLine("Ready: click PATH, type PATH TEXT, select PATH VALUE, key NAME, hold KEY FRAMES, gui CAPTION, show [PATH], quit");
		string line;
		while (!Engine.Quitting && (line = Console.ReadLine()) != null)
			Console.Write(Do(line));
	}

	public static void Start(string scene)
	{
		Engine.Reset();
		Engine.RegisterScene("Main", MainScene.Build);
		Engine.RegisterScene("Demo", DemoScene.Build);
		Engine.LoadScene(scene);
		Settle();
	}

	// Frames until no panel is moving, so the next command meets the screen at rest.
	static void Settle()
	{
		for (int n = 0; !Engine.Quitting && (n < 2 || Engine.Busy) && n < 1000; n++)
			Engine.Frame();
	}

	// PATH is a name or the end of a path; PATH:N is its Nth active match.
	public static GameObject Find(string path)
	{
		int n = 1, colon = path.LastIndexOf(':');
		if (colon > 0 && int.TryParse(path.Substring(colon + 1), out n))
			path = path.Substring(0, colon);
		GameObject go = Engine.FindAll(path).Skip(n - 1).FirstOrDefault();
		if (go == null)
			throw new ArgumentException("No active object at " + path);
		return go;
	}

	// Runs one command and returns what it printed.
	public static string Do(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		string arg = words.Length > 1 ? words[1] : null;
		string rest = words.Length > 2 ? words[2] : string.Empty;
		var output = new StringBuilder();
		try
		{
			switch (words.Length == 0 ? "" : words[0])
			{
				case "click":
					GameObject go = Find(arg);
					InputToEvent.goPointedAt = go;
					InputToEvent.inputHitPos = go.transform.position;
					go.SendMessage("OnClick");
					break;
				case "type":
					Find(arg).GetComponent<UIInput>().value = rest;
					break;
				case "select":
					go = Find(arg);
					go.GetComponent<UIPopupList>().value = rest;
					go.GetComponent<Wire>().call();
					break;
				case "key":
					Engine.Press((KeyCode)Enum.Parse(typeof(KeyCode), arg));
					break;
				case "hold":
					Engine.Hold((KeyCode)Enum.Parse(typeof(KeyCode), arg), int.Parse(rest));
					break;
				case "gui":
					Engine.PressGui(line.Trim().Substring(4));
					break;
				case "show":
					if (arg == null)
						Show(output);
					else
						Show(output, Find(arg));
					break;
				case "quit":
					Application.Quit();
					break;
				case "":
					return string.Empty;
				default:
					return "Unknown command: " + words[0] + "\n";
			}
			Settle();
		}
		catch (Exception e)
		{
			output.AppendLine(e.Message);
		}
		return output.ToString();
	}

	// What the screen shows: active labels, text lists and the GUI texts of the last frame.
	static void Show(StringBuilder output)
	{
		foreach (GameObject go in Engine.SceneObjects())
		{
			UILabel label = go.GetComponent<UILabel>();
			if (label != null && label.text != string.Empty)
				output.AppendLine(Engine.PathOf(go) + ": " + label.text.Replace("\n", "\n    "));
			UITextList list = go.GetComponent<UITextList>();
			if (list != null)
			{
				output.AppendLine(Engine.PathOf(go) + ":");
				foreach (string p in list.paragraphs)
					output.AppendLine("    " + p.Replace("\n", "\n    "));
			}
		}
		foreach (string text in Engine.GuiTexts)
			output.AppendLine("GUI: " + text);
	}

	// One object: its position, whether it is active and its scripts' public fields.
	static void Show(StringBuilder output, GameObject go)
	{
		output.AppendLine(Engine.PathOf(go) + " at " + go.transform.position + (go.activeInHierarchy ? ", active" : ", inactive"));
		foreach (Component c in go.GetComponents<Component>().Where(c => !(c is Transform)))
		{
			output.Append("  " + c.GetType().Name);
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				output.Append(" " + f.Name + "=" + f.GetValue(c));
			output.AppendLine();
		}
	}
}
