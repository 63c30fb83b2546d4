// Stand-in for the Unity engine (UnityEngine): application, level loads, storage, logs, time,
// input and screen. The device is not there: the host sets the input and the screen size.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }
	public enum KeyCode { Escape }

	public class AsyncOperation
	{
		public bool isDone;
	}

	public class WaitForSeconds
	{
		internal float fSeconds;
		public WaitForSeconds(float seconds) { fSeconds = seconds; }
	}

	/// <summary>Scenes are engine data and are not written: a load records the name and runs what the
	/// host registered for it in Host.Scenes.</summary>
	public static class Application
	{
		public static string dataPath = AppContext.BaseDirectory;
		public static string persistentDataPath = AppContext.BaseDirectory;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		/// <summary>There is no editor here: scripts always run in play mode.</summary>
		public static bool isPlaying { get { return true; } }

		public static void LoadLevel(string name)
		{
			foreach (GameObject go in Host.scene.Where(g => !g.bKeep && g.transform.parent == null).ToList()) Object.Destroy(go);
			LoadLevelAdditive(name);
		}
		public static void LoadLevelAdditive(string name)
		{
			Host.Levels.Add(name);
			Action scene;
			if (Host.Scenes.TryGetValue(name, out scene)) scene();
		}
		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			LoadLevelAdditive(name);
			return new AsyncOperation { isDone = true };
		}
		public static void Quit()
		{
			foreach (Behaviour b in Host.Live().SelectMany(g => g.components.OfType<Behaviour>()).ToList()) Host.Send(b, "OnApplicationQuit");
		}
	}

	/// <summary>Loads a PNG from Resources/ under Application.dataPath, sized from its header.</summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			string file = Path.Combine(Application.dataPath, "Resources", path + ".png");
			if (!File.Exists(file)) return null;
			byte[] head = File.ReadAllBytes(file);
			Func<int, int> BigEndian = i => (head[i] << 24) | (head[i + 1] << 16) | (head[i + 2] << 8) | head[i + 3];
			return new Texture2D(BigEndian(16), BigEndian(20)) { name = Path.GetFileName(path) };
		}
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static string GetString(string key, string defaultValue = "") { object v; return prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetString(string key, string value) { prefs[key] = value; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	/// <summary>A plain GET, done at once.</summary>
	public class WWW
	{
		public string text = "";
		public string error;
		public WWW(string url)
		{
			try { using (var http = new System.Net.Http.HttpClient()) text = http.GetStringAsync(url).Result; }
			catch (Exception e) { error = e.GetBaseException().Message; }
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1;
		public static int frameCount;
	}

	public static class Screen
	{
		public static int width = 800;
		public static int height = 480;
	}

	/// <summary>The host sets each field for the next frame; key and mouse button events are cleared
	/// after it.</summary>
	public static class Input
	{
		public static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		public static readonly HashSet<string> buttons = new HashSet<string>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static bool mouseDown, mouseUp;
		public static Vector3 mousePosition;
		public static Vector3 acceleration;
		public static int touchCount;

		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static float GetAxisRaw(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }
		public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

		internal static void EndFrame() { keysUp.Clear(); mouseDown = mouseUp = false; }
		internal static void Reset()
		{
			EndFrame();
			buttons.Clear();
			axes.Clear();
			mousePosition = acceleration = Vector3.zero;
			touchCount = 0;
		}
	}
}
