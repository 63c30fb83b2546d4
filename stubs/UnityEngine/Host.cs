// Stand-in for the Unity engine (UnityEngine): the host's side, which Unity keeps inside the
// player. Not a Unity API: a program or test drives the scripts with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Routine> routines = new List<Routine>();
		/// <summary>Every level loaded, in order.</summary>
		public static readonly List<string> Levels = new List<string>();
		/// <summary>What a level load of that name builds, registered by the host.</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		/// <summary>The last frame's GUI display list.</summary>
		public static readonly List<GUIItem> Display = new List<GUIItem>();

		internal static IEnumerable<GameObject> Live() { return scene.Where(g => g.activeInHierarchy).ToList(); }

		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public int iFrame;
			public float fWait;
			public bool Step()
			{
				if (!steps.MoveNext()) return false;
				WaitForSeconds w = steps.Current as WaitForSeconds;
				fWait = w != null ? w.fSeconds : 0;
				return true;
			}
		}

		/// <summary>Calls the named message on a behaviour by reflection, as Unity does.</summary>
		internal static void Send(Behaviour b, string method, object arg = null)
		{
			if (ReferenceEquals(b, null)) return;
			for (Type t = b.GetType(); t != null && t != typeof(Behaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
				if (m == null) continue;
				try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
				return;
			}
		}

		/// <summary>A prefab: kept out of the scene, so it gets no messages and is not found; Instantiate
		/// makes live copies of it.</summary>
		public static GameObject Prefab(GameObject go)
		{
			foreach (GameObject g in go.Tree()) scene.Remove(g);
			return go;
		}

		/// <summary>Runs one frame of that many seconds.</summary>
		public static void Frame(float seconds = 1 / 60f)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.frameCount++;
			Func<List<MonoBehaviour>> Running = () => Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b && b.enabled).ToList();
			List<MonoBehaviour> all = Running();
			foreach (Animation a in Live().SelectMany(g => g.components.OfType<Animation>()).ToList()) a.FirstRun();
			foreach (MonoBehaviour b in all)
				if (b && !b.bStarted) { b.bStarted = true; Send(b, "Start"); }
			foreach (MonoBehaviour b in all)
				if (b && b.bStarted && b.enabled && b.gameObject.activeInHierarchy) Send(b, "Update");
			foreach (Routine r in routines.ToList())
			{
				if (!r.owner) { routines.Remove(r); continue; }
				if (r.iFrame == Time.frameCount || (r.fWait -= Time.deltaTime) > 0) continue;
				if (!r.Step()) routines.Remove(r);
			}
			foreach (Animation a in Live().SelectMany(g => g.components.OfType<Animation>()).ToList()) a.Advance(Time.deltaTime);
			Display.Clear();
			foreach (MonoBehaviour b in Running().Where(b => b.bStarted))
			{
				GUI.Reset();
				if (b && b.gameObject.activeInHierarchy) Send(b, "OnGUI");
			}
			Input.EndFrame();
		}

		/// <summary>Clears the scene, the prefs, the input and the loads, for a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in scene) { go.destroyed = true; go.components.ForEach(c => c.destroyed = true); }
			scene.Clear();
			routines.Clear();
			Levels.Clear();
			Scenes.Clear();
			Display.Clear();
			PlayerPrefs.prefs.Clear();
			Input.Reset();
			GUI.Reset();
			Time.timeScale = 1;
			Time.frameCount = 0;
			Screen.width = 800;
			Screen.height = 480;
			AudioListener.volume = 1;
		}
	}
}
