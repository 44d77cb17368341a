/*
 * Gives each test a fresh game: the constructor resets the engine, saves and soldiers, points
 * persistent data at a unique temporary folder and makes the store answer unpaid, and Dispose
 * deletes that folder. Tests drive the game with Run, whose command lines all write to one shared
 * output writer, and inspect it with Find, Text and the popup helpers.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using Soomla.Store;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a new game in a fresh data folder, with the start's scenes registered.</summary>
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// Static, so scenes are registered once for the whole test run; test parallelization is off,
	/// so no two constructors race on this flag.
	/// </summary>
	static bool registered;
	readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter output = new StringWriter();

	protected GameTest()
	{
		if (!registered)
		{
			Scenes.Register();
			registered = true;
		}
		Engine.Reset();
		Application.persistentDataPath = dataPath;
		if (PlayGamesPlatform.Instance != null)
		{
			PlayGamesPlatform.Instance.SignOut();
		}
		SoomlaStore.SetAnswerPaid(false);
		SaveSystem.Reset();
		SaveSystem.ResetSoldiers();
	}

	/// <summary>Runs the start's commands, as typed.</summary>
	protected void Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			Host.Execute(line, output);
		}
	}

	protected static T Find<T>(string path) where T : Component
	{
		return Host.Find(path).GetComponent<T>();
	}

	protected static string Text(string path)
	{
		return Find<SpriteText>(path).Text;
	}

	protected static PopupController[] Popups()
	{
		return Engine.Roots.Select(root => root.GetComponent<PopupController>()).Where(popup => popup != null).ToArray();
	}

	protected static string PopupHeader()
	{
		return Popups().Last().transform.Find("HeaderText").GetComponent<SpriteText>().Text;
	}

	public void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(dataPath))
		{
			Directory.Delete(dataPath, true);
		}
	}
}
