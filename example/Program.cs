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
		string cdn = new Uri(Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/cdn"))).AbsoluteUri + "/";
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
		bool languageChosen = false;
		for (int frame = 0; frame < 3000 && Application.loadedLevelName != FirstScene.Town; frame++)
		{
			if (frame == 10 && !languageChosen && CTransLateSystemManager.Instance.laniso.Length == 0)
			{
				GameObject.Find("Languages/en/Choice").GetComponent<CUIChangeLangague>().setLanague();
				languageChosen = true;
			}
			if (frame % 15 == 0) Input.PressMouse(0, new Vector3(640, 360, 0));
			if (frame % 15 == 1) Input.ReleaseMouse(0);
			Host.Frame(1f / 30f);
		}
		string files = string.Join(", ", Directory.GetFiles(save).Select(Path.GetFileName).OrderBy(f => f));
		Console.WriteLine("Scene: " + Application.loadedLevelName + "; save files in " + save + ": " + files);
		return Application.loadedLevelName == FirstScene.Town ? 0 : 1;
	}
}
