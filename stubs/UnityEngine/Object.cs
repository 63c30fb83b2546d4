// Stand-in for the Unity engine (UnityEngine): objects, the scene, components and messages.
// Plain and in memory; no rendering and no physics simulation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string sName;

		public virtual string name { get { return sName; } set { sName = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool bA = !a, bB = !b;
			if (bA || bB) return bA && bB;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original)
		{
			GameObject src = original is Component ? ((Component)original).gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject go = CloneTree(src, map);
			go.name = src.name + "(Clone)";
			foreach (var pair in map)
			{
				if (!(pair.Key is Component) || pair.Key is Transform) continue;
				// Every instance field, private and unserialized ones too, is copied by reference,
				// so lists and arrays are shared with the original; Unity copies only serialized
				// fields and gives the copy its own arrays and lists.
				for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object v = f.GetValue(pair.Key);
						Object mapped;
						if (v is Object && map.TryGetValue((Object)v, out mapped)) v = mapped;
						f.SetValue(pair.Value, v);
					}
				((Component)pair.Value).OnCloned();
			}
			foreach (GameObject o in go.Tree()) o.AwakeAll();
			return original is Component ? map[original] : go;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			Transform t = o is Component ? ((Component)o).transform : ((GameObject)o).transform;
			t.position = position;
			t.rotation = rotation;
			return o;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, active = src.active };
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.position = src.transform.position;
			go.transform.rotation = src.transform.rotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components.Where(c => !(c is Transform)))
			{
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children.ToList())
				CloneTree(child.gameObject, map).transform.parent = go.transform;
			return go;
		}

		public static void Destroy(Object obj)
		{
			// The object goes at once and OnDestroy runs at once, unlike Unity, which destroys it
			// at the end of the current frame.
			if (!obj) return;
			if (obj is Component)
			{
				obj.destroyed = true;
				((Component)obj).gameObject.components.Remove((Component)obj);
				Host.Send(obj as Behaviour, "OnDestroy");
				return;
			}
			List<GameObject> tree = ((GameObject)obj).Tree().Where(g => !g.destroyed).ToList();
			foreach (GameObject go in tree)
			{
				go.destroyed = true;
				Host.scene.Remove(go);
				foreach (Component c in go.components) c.destroyed = true;
			}
			foreach (GameObject go in tree)
				foreach (Behaviour b in go.components.OfType<Behaviour>().ToList()) Host.Send(b, "OnDestroy");
		}

		/// <summary>
		/// Any object is marked here, unlike Unity, where this works only on root objects.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : (GameObject)target;
			go.bKeep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			return Host.Live().SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c));
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool bKeep;
		public string tag = "Untagged";
		public bool active = true;
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Host.scene.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		internal bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform c in transform.children.ToList())
				foreach (GameObject g in c.gameObject.Tree()) yield return g;
		}

		internal void AwakeAll()
		{
			if (!activeInHierarchy || !Host.scene.Contains(this)) return;
			foreach (Behaviour b in components.OfType<Behaviour>().ToList()) Host.Send(b, "Awake");
		}

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			// Only Awake is sent; this stub sends no OnEnable itself, which Unity sends right
			// after Awake.
			if (activeInHierarchy && Host.scene.Contains(this)) Host.Send(c as Behaviour, "Awake");
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
		/// <summary>
		/// Inactive objects are searched too, unlike Unity's default, which skips them.
		/// </summary>
		public T GetComponentInChildren<T>() where T : Component { return Tree().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null); }

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public static GameObject Find(string name) { return Host.Live().FirstOrDefault(g => g.name == name); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.Live().Where(g => g.tag == tag).ToArray(); }

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		/// <summary>
		/// A name that no behaviour has is ignored; Unity by default logs an error when a message
		/// finds no receiver.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			if (!activeInHierarchy) return;
			foreach (Behaviour b in components.OfType<Behaviour>().ToList()) Host.Send(b, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		internal virtual void OnCloned() { }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
		public Animation animation { get { return gameObject.animation; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public GUITexture guiTexture { get { return gameObject.guiTexture; } }
		public GUIText guiText { get { return gameObject.guiText; } }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool bStarted;
		/// <summary>A copy is a new object: it gets Start before its first Update.</summary>
		internal override void OnCloned() { bStarted = false; }

		public static void print(object message) { Debug.Log(message); }

		public void StartCoroutine(System.Collections.IEnumerator routine)
		{
			var co = new Host.Routine { owner = this, steps = routine, iFrame = Time.frameCount };
			if (co.Step()) Host.routines.Add(co);
		}
	}

	public enum Space { World, Self }

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform pParent;
		// Kept relative to the parent, so a child moves and turns with it.
		Vector3 vLocalPosition;
		Quaternion qLocalRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position
		{
			// The parent's scale does not stretch the child's offset, unlike Unity, where the
			// parent's localScale scales it.
			get { return pParent != null ? pParent.position + pParent.rotation * vLocalPosition : vLocalPosition; }
			set { vLocalPosition = pParent != null ? pParent.rotation.inverse * (value - pParent.position) : value; }
		}
		public Quaternion rotation
		{
			get { return pParent != null ? pParent.rotation * qLocalRotation : qLocalRotation; }
			set { qLocalRotation = pParent != null ? pParent.rotation.inverse * value : value; }
		}
		/// <summary>As in Unity, the child keeps its place in the world when its parent is set.</summary>
		public Transform parent
		{
			get { return pParent; }
			set
			{
				Vector3 vPos = position;
				Quaternion qRot = rotation;
				if (pParent != null) pParent.children.Remove(this);
				pParent = value;
				if (value != null) value.children.Add(this);
				position = vPos;
				rotation = qRot;
			}
		}
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.World ? translation : rotation * translation; }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 eulerAngles) { rotation = rotation * Quaternion.Euler(eulerAngles); }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }
}
