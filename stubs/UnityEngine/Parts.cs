// Stand-in for the Unity engine (UnityEngine): bodies, colliders, renderers, animation, audio,
// textures and the camera. They hold what the scripts set; nothing is simulated or drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public float maxAngularVelocity = 7;
		public float angularDrag = 0.05f;
		public float mass = 1;
		/// <summary>One fixed physics step of 0.02 s.</summary>
		public void AddForce(Vector3 force) { if (!isKinematic) velocity += force * 0.02f / mass; }
		public void Sleep() { velocity = Vector3.zero; }
	}

	public class ConstantForce : Behaviour
	{
		public Vector3 force;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public GameObject gameObject;
		public ContactPoint[] contacts;
		public Collision(GameObject other, params Vector3[] points)
		{
			gameObject = other;
			contacts = points.Select(p => new ContactPoint { point = p }).ToArray();
		}
		public Transform transform { get { return gameObject.transform; } }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		/// <summary>As in Unity, each copy gets its own material instance.</summary>
		internal override void OnCloned() { material = new Material { color = material.color, mainTexture = material.mainTexture }; }
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public string name;
		public float length;
		public float speed = 1;
		public float time;
		internal bool bPlaying;
	}

	public enum AnimationPlayMode { Stop = 0, Queue = 1 }

	/// <summary>The host adds the clips; a playing clip stops by itself once its length has run.</summary>
	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();
		List<string> queued = new List<string>();
		internal bool bRun;
		/// <summary>The default clip, set by the host as the inspector would; it plays by itself when
		/// its object first runs, if playAutomatically.</summary>
		public AnimationClip clip;
		public bool playAutomatically = true;

		public void AddClip(AnimationClip clip, string newName) { states.Add(new AnimationState { name = newName, length = clip.length }); }
		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public bool isPlaying { get { return states.Any(s => s.bPlaying); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.bPlaying; }

		/// <summary>
		/// The first clip added plays, not the default clip that Unity's Play() plays.
		/// </summary>
		public bool Play() { return states.Count > 0 && Play(states[0].name); }
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			Stop();
			s.bPlaying = true;
			return true;
		}
		public bool Play(string name, AnimationPlayMode mode)
		{
			if (mode != AnimationPlayMode.Queue || !isPlaying) return Play(name);
			if (this[name] == null) return false;
			queued.Add(name);
			return true;
		}
		public void Stop()
		{
			foreach (AnimationState s in states) { s.bPlaying = false; s.time = 0; }
			queued.Clear();
		}

		internal void Advance(float fDelta)
		{
			foreach (AnimationState s in states.Where(s => s.bPlaying))
			{
				s.time += fDelta * s.speed;
				if (s.time >= s.length) { s.bPlaying = false; s.time = 0; }
			}
			if (!isPlaying && queued.Count > 0)
			{
				string next = queued[0];
				queued.RemoveAt(0);
				this[next].bPlaying = true;
			}
		}

		internal void FirstRun()
		{
			if (!bRun && playAutomatically && clip) Play(clip.name);
			bRun = true;
		}

		internal override void OnCloned()
		{
			states = states.Select(s => new AnimationState { name = s.name, length = s.length, speed = s.speed }).ToList();
			queued = new List<string>();
			bRun = false;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		/// <summary>As in Unity, a "One shot audio" object plays the clip.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			// The object is never destroyed, unlike Unity, which removes it once the clip has
			// played.
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource a = go.AddComponent<AudioSource>();
			a.clip = clip;
			a.Play();
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class GUITexture : Behaviour
	{
		public Rect pixelInset;
	}

	public class GUIText : Behaviour
	{
		public string text;
	}

	/// <summary>An orthographic view centred on its transform, looking along +z.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera mainCamera
		{
			get
			{
				List<Camera> live = Host.Live().SelectMany(g => g.components.OfType<Camera>()).Where(c => c.enabled).ToList();
				// With no enabled camera tagged MainCamera, any enabled camera is taken; Unity's
				// Camera.main gives null then.
				return live.FirstOrDefault(c => c.tag == "MainCamera") ?? live.FirstOrDefault();
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 d = p - transform.position;
			return new Vector3((d.x / (orthographicSize * aspect) + 1) * Screen.width / 2, (d.y / orthographicSize + 1) * Screen.height / 2, d.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 c = transform.position;
			var origin = new Vector3(c.x + (p.x * 2 / Screen.width - 1) * orthographicSize * aspect, c.y + (p.y * 2 / Screen.height - 1) * orthographicSize, c.z);
			return new Ray(origin, new Vector3(0, 0, 1));
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		/// <summary>The nearest enabled sphere collider that the ray meets.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			foreach (SphereCollider s in Host.Live().SelectMany(g => g.components.OfType<SphereCollider>()).Where(s => s.enabled))
			{
				Vector3 o = ray.origin - s.transform.position;
				float b = o.x * ray.direction.x + o.y * ray.direction.y + o.z * ray.direction.z;
				float c = o.magnitude * o.magnitude - s.radius * s.radius;
				if (b * b - c < 0) continue;
				float t = -b - (float)System.Math.Sqrt(b * b - c);
				// A ray that starts inside a sphere hits it where it leaves; Unity's raycast does
				// not detect colliders that contain its origin.
				if (t < 0) t = -b + (float)System.Math.Sqrt(b * b - c);
				if (t < 0 || (hitInfo.collider != null && t >= hitInfo.distance)) continue;
				hitInfo.collider = s;
				hitInfo.distance = t;
			}
			return hitInfo.collider != null;
		}
	}
}
