// Stand-in for the Unity engine (UnityEngine) host loop, time, input, logging, PlayerPrefs and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static void Reset()
		{
			Life.Reset();
			Time.time = 0f; Time.deltaTime = 0f; Time.total = 0;
			Input.Clear();
			RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			Social.ResetLocal();
		}
		public static void SetPlatform(RuntimePlatform platform) => Application.platform = platform;
		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		public static string PlayerPrefsPath { get => PlayerPrefs.path; set { PlayerPrefs.path = value; PlayerPrefs.Load(); } }
		public static void SetMouse(Vector2 position, bool down) { Input.nextPos = position; Input.nextDown = down; }
		public static void Frame() => Life.RunFrame(1f / 60f);
		public static IEnumerable<GameObject> AllGameObjects => Life.gameObjects.Where(g => !g.dead).ToArray();
		public static Action<string> Log { get; set; } = Console.WriteLine;
	}

	public static class Time
	{
		internal static double total;
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		internal static void Advance(float dt) { total += dt; time = (float)total; deltaTime = dt; }
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
		/// <summary>
		/// Always false, even where Unity would report true inside the editor.
		/// </summary>
		public static bool isEditor => false;
		/// <summary>
		/// Returns a fixed string, unlike Unity, which returns the version set for the project.
		/// </summary>
		public static string version => "1.0.0";
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1080;
		public static int height { get; internal set; } = 1920;
	}

	public static class Input
	{
		internal static Vector2 nextPos;
		internal static bool nextDown, held, pressed;
		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// Only button 0 is ever reported as held, unlike Unity, which also tracks buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
		internal static void BeginFrame() { pressed = nextDown && !held; held = nextDown; mousePosition = nextPos; }
		internal static void Clear() { nextPos = default; nextDown = held = pressed = false; mousePosition = default; }
	}

	public static class Debug
	{
		static void Out(string s) => EngineHost.Log?.Invoke(s);
		public static void Log(object message) => Out(message?.ToString() ?? "Null");
		public static void LogWarning(object message) => Out("Warning: " + message);
		public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
		public static void LogError(object message) => Out("Error: " + message);
		public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
		public static void LogException(Exception exception) => Out("Error: " + exception);
	}

	public static class PlayerPrefs
	{
		internal static string path;
		static Dictionary<string, object> prefs = new Dictionary<string, object>();

		internal static void Load()
		{
			prefs = new Dictionary<string, object>();
			if (path == null || !File.Exists(path)) return;
			try
			{
				foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
					prefs[kv.Key] = kv.Value.ValueKind == JsonValueKind.String ? kv.Value.GetString()
						: kv.Value.TryGetInt32(out int i) ? i : (object)kv.Value.GetSingle();
			}
			catch (Exception e) { Debug.LogException(e); }
		}

		public static void Save() { if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(prefs)); }
		/// <summary>
		/// Every set rewrites the whole file at once, unlike Unity, which writes to disk when Save
		/// is called or the application quits.
		/// </summary>
		static void Set(string key, object v) { prefs[key] = v; Save(); }
		public static void DeleteAll() { prefs.Clear(); Save(); }
		public static void DeleteKey(string key) { if (prefs.Remove(key)) Save(); }
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static string GetString(string key) => prefs.TryGetValue(key, out var v) && v is string s ? s : "";
		public static void SetString(string key, string value) => Set(key, value ?? "");
	}

	public static class Resources
	{
		/// <summary>
		/// Looks up a live object whose name equals the path, unlike Unity, which loads an asset
		/// from a Resources folder.
		/// </summary>
		public static T Load<T>(string path) where T : Object
			=> Object.live.OfType<T>().FirstOrDefault(o => !o.dead && o.name == path);
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class SpaceAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } }
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute { public readonly string menuItem; public ContextMenu(string itemName) { menuItem = itemName; } }
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
