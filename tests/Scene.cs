/*
 * Gives each test a fresh temporary data folder, named through an environment variable, starts the
 * named scene, and deletes the folder on disposal. Its helpers run commands and read labels,
 * history and saved formulas; tests run serially because the variable is process-wide.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a scene of the player with a data folder of its own, and reads what the screen shows.
public abstract class Scene : IDisposable
{
	protected readonly string folder = Path.Combine(Path.GetTempPath(), "dicecalc-" + Guid.NewGuid());

	protected Scene(string scene = "Main")
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
		Player.Start(scene);
	}

	public void Dispose()
	{
		if (Directory.Exists(folder))
			Directory.Delete(folder, true);
	}

	protected void Do(params string[] commands)
	{
		// A command passes only if it returns an empty string.
		foreach (string c in commands)
			Assert.Equal(string.Empty, Player.Do(c));
	}

	protected static string Text(string path)
	{
		return Player.Find(path).GetComponent<UILabel>().text;
	}

	protected static bool Active(string path)
	{
		// GameObject.Find returns only active objects, so inactive ones count as absent.
		return GameObject.Find(path) != null;
	}

	protected static string[] History()
	{
		return RollHistory.SP.textList.paragraphs.ToArray();
	}

	protected string Saved()
	{
		return File.ReadAllText(Path.Combine(folder, "Formulas.txt"));
	}
}
