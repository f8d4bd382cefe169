// Stand-in for Unity's runtime services the scripts call: Time, Debug, Application, scene loading, yield instructions,
// WWW (a real GET over HttpClient, or a file:// read), Resources (from Resources/ beside the output), JsonUtility,
// Screen, SystemInfo, Handheld and the Android Java bridge (which answers nothing off Android).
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
		public static float time, deltaTime, fixedTime, smoothDeltaTime, unscaledDeltaTime;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		internal static void Reset() { time = deltaTime = fixedTime = smoothDeltaTime = unscaledDeltaTime = 0; fixedDeltaTime = 0.02f; timeScale = 1f; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
		/// <summary>
		/// This draws nothing, unlike Unity, which draws the line in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public enum RuntimePlatform { WindowsEditor = 3, IPhonePlayer = 4, Android = 5 }

	public static class Application
	{
		public static string dataPath, persistentDataPath, streamingAssetsPath;
		public static int loadedLevel;
		public static string loadedLevelName = "";
		/// <summary>
		/// This is fixed to WindowsEditor, whereas Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsEditor; } }

		static Application() { Reset(); }
		internal static void Reset()
		{
			dataPath = Path.Combine(Directory.GetCurrentDirectory(), "save");
			persistentDataPath = dataPath;
			streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
			loadedLevel = 0;
			loadedLevelName = "";
		}

		public static void LoadLevel(string name) { Host.LoadLevel(name); }
		public static void LoadLevel(int index) { Host.LoadLevel(Host.Scenes[index]); }
		public static AsyncOperation LoadLevelAsync(string name) { return new AsyncOperation(() => Host.LoadScene(name)); }
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(Host.Scenes[index]); }
		public static void OpenURL(string url) { Host.OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
		public static void Quit() { Host.QuitRequested = true; Debug.Log("Application.Quit"); }
	}

	// A script names this namespace in a using and calls nothing in it: the type only keeps the using compiling.
	namespace SceneManagement
	{
		public static class SceneManager { }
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
		/// <summary>
		/// Reading isDone runs the pending work on the spot if activation is allowed. Unity's
		/// isDone only reports progress and never starts the load itself.
		/// </summary>
		public bool isDone { get { Run(); return ran; } }
		void Run()
		{
			if (ran || !allowSceneActivation) return;
			ran = true;
			work();
		}
	}

	/// <summary>Unity's WWW: a GET of an http(s) URL over HttpClient, or a read of a file:// URL.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		readonly Task<byte[]> task;

		public WWW(string url)
		{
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
	}

	/// <summary>Resources/ beside the output: table assets as JSON, art as blank sprites.</summary>
	public static class Resources
	{
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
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
			// A blank Sprite comes back for any path, whether or not a file exists there. Unity
			// gives null when no asset is at the path. Every other non-ScriptableObject type gives
			// null here, even when Unity would load it.
			if (type == typeof(Sprite) || type == typeof(Object)) return new Sprite { name = Path.GetFileName(path) };
			return null;
		}
		public static Object[] LoadAll(string path, Type type)
		{
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), type)).Where(o => o != null).ToArray();
		}
	}

	public static class JsonUtility
	{
		static readonly Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings
		{
			ContractResolver = new FieldsResolver(),
			ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace,
		};
		public static void FromJsonOverwrite(string json, object objectToOverwrite) { Newtonsoft.Json.JsonConvert.PopulateObject(json, objectToOverwrite, settings); }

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

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static int sleepTimeout;
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class SystemInfo
	{
		/// <summary>
		/// This gives the machine name, unlike Unity, which gives a device-specific identifier.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
	}

	public static class Handheld
	{
		public static void Vibrate() { }
	}

	/// <summary>The Android Java bridge. Off Android, as here, there is no Java class behind it: calls answer nothing.</summary>
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public T Get<T>(string fieldName) { return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
