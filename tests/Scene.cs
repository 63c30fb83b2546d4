// The host's part for the tests: builds what a scene or prefab would hold and drives the frames.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SceneTest
{
	public SceneTest()
	{
		Host.Reset();
		UnityEngine.Random.seed = 1;
		FacebookScript.isLogin = false;
		FacebookScript.lastPost = null;
	}

	public static GameObject Obj(string name, params Type[] types)
	{
		var go = new GameObject(name);
		foreach (Type t in types) go.AddComponent(t);
		return go;
	}

	public static T Add<T>(string name) where T : Component { return Obj(name).AddComponent<T>(); }

	public static Texture2D Tex(string name, int w = 64, int h = 32) { return new Texture2D(w, h) { name = name }; }

	public static GUISkin Skin(params string[] styles)
	{
		return new GUISkin { customStyles = styles.Select(s => new GUIStyle { name = s, fixedWidth = 64, fixedHeight = 32, normal = new GUIStyleState { background = Tex(s) } }).ToArray() };
	}

	public static Animation Clips(GameObject go, float length, params string[] names)
	{
		Animation a = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (string n in names) a.AddClip(new AnimationClip { length = length }, n);
		return a;
	}

	/// <summary>The default clip, which the object plays by itself when it first runs.</summary>
	public static Animation Default(GameObject go, float length, string name)
	{
		Animation a = Clips(go, length, name);
		a.clip = new AnimationClip { name = name, length = length };
		return a;
	}

	public static GameObject Prefab(string name, params Type[] types) { return Host.Prefab(Obj(name, types)); }

	public static void Frames(int n, float seconds = 0.1f) { for (int i = 0; i < n; i++) Host.Frame(seconds); }

	/// <summary>Releases the mouse at a point of the GUI (y down from the top) and runs a frame.</summary>
	public static void Click(float x, float y)
	{
		Input.mousePosition = new Vector3(x, Screen.height - y, 0);
		Input.mouseUp = true;
		Host.Frame(0.1f);
	}

	public static void Click(string style) { GUIItem b = Shown(style); Click(b.rect.x + 1, b.rect.y + 1); }

	public static GUIItem Shown(string style) { return Host.Display.FirstOrDefault(d => d.style == style); }

	public static bool Texts(string text) { return Host.Display.Any(d => d.text == text); }

	/// <summary>Both sides of a trigger contact, as the engine delivers them.</summary>
	public static void Touch(GameObject a, GameObject b)
	{
		Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
		a.SendMessage("OnTriggerEnter", cb);
		b.SendMessage("OnTriggerEnter", ca);
	}

	/// <summary>The "OptionWindow" popup, as its scene holds it.</summary>
	public static void OptionScene()
	{
		Host.Scenes["OptionWindow"] = () =>
		{
			OptionWindow o = Add<OptionWindow>("OptionWindow");
			o.mySkin = Skin("popupCommonBG", "OptionDLGBg", "OptionBtn_Joystic", "OptionBtn_Gyro", "OptionBtn_Mute", "OptionBtn_Sound", "OptionBtn_Back");
			o.SoundClick = o.gameObject.AddComponent<AudioSource>();
		};
	}

	public static GlobalGameData Global()
	{
		GlobalGameData g = Add<GlobalGameData>("GlobalGameData");
		g.Start_BGM = g.gameObject.AddComponent<AudioSource>();
		return g;
	}
}
