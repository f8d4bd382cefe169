/*
 * Makes sure a copy of the register_db.sqlite3 database file exists in a writable folder. The
 * constructor turns rundev off on Android, and RunQuery does the copy only while rundev is true.
 */
using UnityEngine;

using JsonFx.Json;


using System.IO;



public class Database {
	public static string path;
	public static bool rundev = true;
	public static string createpath = "gameserver.example";
	public Database()
	{
		Debug.Log(Application.platform);
		if (Application.platform == RuntimePlatform.Android)
			rundev = false;
	}

	public void RunQuery(string ss) {

		if(rundev)
		{
			// This existence check uses a path relative to the working directory, while the copy
			// below writes to dir.
			if (!File.Exists ("register_db.sqlite3")) {

				string Path = Application.persistentDataPath;
				if(Application.platform == RuntimePlatform.Android)
					Path = Application.streamingAssetsPath;
				string dir = string.Concat(Path, "/register_db.sqlite3");
				byte[] dbcopy;

				if(Application.platform == RuntimePlatform.Android)
				{
					WWW wwwfile = new WWW("jar:file://" + Application.dataPath + "!/assets/register_db.sqlite3");
					dbcopy = wwwfile.bytes;
				}
				else
				{
					// Reads from dir itself if it already exists, otherwise from
					// streamingAssetsPath, then writes the bytes to dir.
					dbcopy = File.ReadAllBytes((File.Exists(dir) ? Path : Application.streamingAssetsPath) + "/register_db.sqlite3");
				}
				File.WriteAllBytes(dir, dbcopy);
			}
		}
	}

}
