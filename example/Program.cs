using System;
using System.IO;
using UnityEngine;

/// <summary>The start: registers the scenes, opens the main menu and runs one command a line from standard input.</summary>
public static class Program
{
	public static void Main()
	{
		string dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
		if (!string.IsNullOrEmpty(dataPath))
		{
			Application.persistentDataPath = dataPath;
		}
		Scenes.Register();
		Application.LoadLevel("MainMenuNew");
		Engine.Frame();
		TextWriter output = Console.Out;
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			if (Console.IsInputRedirected && line.Trim() != "")
			{
				output.WriteLine("> " + line.Trim());
			}
			Host.Execute(line, output);
		}
	}
}
