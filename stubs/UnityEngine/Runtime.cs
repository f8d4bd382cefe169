// Stand-in for Unity's runtime services the scripts call: Time, Debug, Application, scene loading, yield instructions,
// WWW (a real GET over HttpClient, or a file:// read), Resources (from Resources/ beside the output), JsonUtility,
// PlayerPrefs, Screen, SystemInfo, Handheld and the Android Java bridge (which answers nothing off Android).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, fixedTime, unscaledDeltaTime, smoothDeltaTime, realtimeSinceStartup;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount;
		public static float timeSinceLevelLoad { get { return time; } }
		public static float unscaledTime { get { return realtimeSinceStartup; } }
		internal static void Reset() { time = deltaTime = fixedTime = unscaledDeltaTime = smoothDeltaTime = realtimeSinceStartup = 0; fixedDeltaTime = 0.02f; timeScale = 1f; frameCount = 0; }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer }

	public static class Application
	{
		public static string dataPath, persistentDataPath, streamingAssetsPath, temporaryCachePath;
		public static int loadedLevel;
		public static string loadedLevelName = "";
		public static bool runInBackground;
		public static int targetFrameRate = -1;
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		public static bool isLoadingLevel { get { return false; } }
		public static string version { get { return "1.0"; } }
		public static int levelCount { get { return Host.Scenes.Count; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsEditor; } }
		public static SystemLanguage systemLanguage = SystemLanguage.English;

		static Application() { Reset(); }
		internal static void Reset()
		{
			dataPath = Path.Combine(Directory.GetCurrentDirectory(), "save");
			persistentDataPath = dataPath;
			streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
			temporaryCachePath = Path.GetTempPath();
			loadedLevel = 0;
			loadedLevelName = "";
		}

		public static void LoadLevel(string name) { Host.LoadLevel(name); }
		public static void LoadLevel(int index) { Host.LoadLevel(Host.Scenes[index]); }
		public static AsyncOperation LoadLevelAsync(string name) { return new AsyncOperation(() => Host.LoadScene(name)); }
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(Host.Scenes[index]); }
		public static void OpenURL(string url) { Host.OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
		public static void Quit() { Host.QuitRequested = true; Debug.Log("Application.Quit"); }
		public static void CaptureScreenshot(string filename) { }
	}

	public enum SystemLanguage { Korean, English, Japanese, ChineseSimplified, ChineseTraditional, German, Spanish, French, Indonesian, Italian, Portuguese, Russian, Thai, Turkish, Vietnamese, Unknown }

	namespace SceneManagement
	{
		public struct Scene
		{
			public string name;
			public int buildIndex;
		}
		public static class SceneManager
		{
			public static void LoadScene(string name) { Host.LoadLevel(name); }
			public static void LoadScene(int index) { Host.LoadLevel(Host.Scenes[index]); }
			public static AsyncOperation LoadSceneAsync(string name) { return Application.LoadLevelAsync(name); }
			public static Scene GetActiveScene() { return new Scene { name = Application.loadedLevelName, buildIndex = Application.loadedLevel }; }
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		internal float until;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public abstract class CustomYieldInstruction : System.Collections.IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	/// <summary>A scene load (or other work) done on the frame after it is asked for.</summary>
	public class AsyncOperation : YieldInstruction
	{
		readonly Action work;
		bool ran;
		public bool allowSceneActivation = true;
		internal static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
		internal AsyncOperation(Action work) { this.work = work; pending.Add(this); }
		/// <summary>The player finishes loads in the background: at the start of a frame, those allowed to activate.</summary>
		internal static void Progress() { foreach (AsyncOperation op in pending.ToArray()) if (op.allowSceneActivation) { pending.Remove(op); op.Run(); } }
		public bool isDone { get { Run(); return ran; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public int priority { get; set; }
		void Run()
		{
			if (ran || !allowSceneActivation) return;
			ran = true;
			work();
		}
	}

	/// <summary>Unity's WWW: a GET of an http(s) URL over HttpClient, or a read of a file:// URL.</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		readonly Task<byte[]> task;
		public readonly string url;

		public WWW(string url)
		{
			this.url = url;
			task = Fetch(url);
		}

		static async Task<byte[]> Fetch(string url)
		{
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				return File.ReadAllBytes(new Uri(url).LocalPath);
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				HttpResponseMessage response = await client.GetAsync(url);
				response.EnsureSuccessStatusCode();
				return await response.Content.ReadAsByteArrayAsync();
			}
			return await File.ReadAllBytesAsync(url);
		}

		public bool isDone { get { return task.IsCompleted; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error
		{
			get
			{
				if (!task.IsCompleted || !task.IsFaulted) return null;
				Exception e = task.Exception.GetBaseException();
				return string.IsNullOrEmpty(e.Message) ? e.GetType().Name : e.Message;
			}
		}
		public byte[] bytes { get { return Result(); } }
		public string text { get { byte[] b = Result(); return b == null ? "" : System.Text.Encoding.UTF8.GetString(b); } }
		byte[] Result()
		{
			try { task.Wait(); } catch (AggregateException) { }
			return task.IsFaulted ? null : task.Result;
		}
		public void Dispose() { }
	}

	/// <summary>Resources/ beside the output: table assets as JSON, art as blank sprites.</summary>
	public static class Resources
	{
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			string json = Path.Combine(Root, path + ".json");
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				if (!File.Exists(json)) return null;
				var asset = ScriptableObject.CreateInstance(type);
				asset.name = Path.GetFileName(path);
				JsonUtility.FromJsonOverwrite(File.ReadAllText(json), asset);
				return asset;
			}
			if (type == typeof(TextAsset))
			{
				string file = Directory.Exists(Path.GetDirectoryName(Path.Combine(Root, path)))
					? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Root, path)), Path.GetFileName(path) + ".*").FirstOrDefault() : null;
				return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			}
			if (type == typeof(Sprite) || type == typeof(Object)) return new Sprite { name = Path.GetFileName(path) };
			if (type == typeof(Texture2D)) return new Texture2D(1, 1) { name = Path.GetFileName(path) };
			return null;
		}
		public static Object[] LoadAll(string path, Type type)
		{
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), type)).Where(o => o != null).ToArray();
		}
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static void UnloadUnusedAssets() { }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
	}

	public static class JsonUtility
	{
		static readonly Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings
		{
			ContractResolver = new FieldsResolver(),
			ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace,
		};
		public static void FromJsonOverwrite(string json, object objectToOverwrite) { Newtonsoft.Json.JsonConvert.PopulateObject(json, objectToOverwrite, settings); }
		public static T FromJson<T>(string json) { return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json, settings); }
		public static string ToJson(object obj) { return Newtonsoft.Json.JsonConvert.SerializeObject(obj, settings); }

		/// <summary>Public fields and [SerializeField] fields, as Unity serializes them.</summary>
		class FieldsResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
		{
			protected override List<System.Reflection.MemberInfo> GetSerializableMembers(Type objectType)
			{
				if (!typeof(Object).IsAssignableFrom(objectType)) return base.GetSerializableMembers(objectType);
				return objectType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
					.Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField), true)).Cast<System.Reflection.MemberInfo>().ToList();
			}
			protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, Newtonsoft.Json.MemberSerialization memberSerialization)
			{
				var p = base.CreateProperty(member, memberSerialization);
				p.Writable = true;
				p.Readable = true;
				return p;
			}
		}
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) ? (string)v : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void Save() { }
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static int sleepTimeout;
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
		public static string deviceModel { get { return "Desktop"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	public static class Handheld
	{
		public static int Vibrations;
		public static void Vibrate() { Vibrations++; }
	}

	/// <summary>The Android Java bridge. Off Android, as here, there is no Java class behind it: calls answer nothing.</summary>
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public T Get<T>(string fieldName) { return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
