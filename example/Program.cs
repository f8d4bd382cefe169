// The start: does Unity's part for the first scene and no more (see FirstScene), then runs frames,
// feeding taps, until the intro loads the town. The game's own Debug.Log lines are the output.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string save = "save";
		string cdn = FirstScene.LocalCdn(AppContext.BaseDirectory);
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--cdn" && i + 1 < args.Length) cdn = args[++i].TrimEnd('/') + "/";
			else save = args[i];
		}
		save = Path.GetFullPath(save);
		Directory.CreateDirectory(save);
		// The scripts keep their files beside the data folder, as a player build keeps them beside <game>_Data.
		Host.SetDataPath(Path.Combine(save, "Data"));

		FirstScene.Build(cdn);
		bool loaded = FirstScene.Play(3000, true);
		string files = string.Join(", ", Directory.GetFiles(save).Select(Path.GetFileName).OrderBy(f => f));
		Console.WriteLine("Scene: " + Application.loadedLevelName + "; save files in " + save + ": " + files);
		return loaded ? 0 : 1;
	}
}
