// Stand-in for the Unity engine's object model (UnityEngine): objects, components and transforms,
// with only the members the game calls. Unity can't run here; Engine.cs runs the frames.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int sNextId;
		internal int mId = ++sNextId;
		internal bool mDestroyed;

		public virtual string name { get; set; }

		/// <summary>As in Unity, a destroyed object compares equal to null.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool anull = (object)a == null || a.mDestroyed, bnull = (object)b == null || b.mDestroyed;
			return anull || bnull ? anull && bnull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return mId; }

		public static void Destroy(Object o) { Engine.Destroy(o); }

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? ((Component)o).gameObject;
			go.transform.root.gameObject.mKeepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindSceneObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>An array of the asked type, so that callers may cast it.</summary>
		public static Object[] FindSceneObjectsOfType(Type type)
		{
			// Only components are searched, so asking for GameObject gives an empty array here,
			// unlike Unity, which also finds the scene's game objects.
			List<Component> found = Engine.Components(c => type.IsInstanceOfType(c));
			Array a = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				a.SetValue(found[i], i);
			return (Object[])a;
		}

		/// <summary>Copies the object's whole hierarchy with the components' field values. References
		/// to objects inside the copied hierarchy point at their copies.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject root = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(root, null, map);
			foreach (Object o in map.Values)
			{
				for (Type t = o.GetType(); t != typeof(Component) && t != typeof(GameObject); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						Object v = f.GetValue(o) as Object;
						if ((object)v != null && map.ContainsKey(v))
							f.SetValue(o, map[v]);
					}
				}
			}
			copy.name = root.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Object o in map.Values)
				if (o is MonoBehaviour)
					Engine.Added((MonoBehaviour)o);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.layer = src.layer;
			go.isStatic = src.isStatic;
			go.transform.parent = parent;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.mComponents)
			{
				if (c is Transform)
					continue;
				// MemberwiseClone makes a shallow copy, so arrays, lists and plain references stay
				// shared with the original, and Objects held in arrays are not remapped, unlike
				// Unity, which copies serialized arrays and lists and remaps the references in
				// them.
				Component clone = (Component)c.MemberwiseClone();
				clone.mId = ++sNextId;
				clone.mGameObject = go;
				clone.Copied();
				go.mComponents.Add(clone);
				map[c] = clone;
			}
			foreach (Transform child in src.transform.mChildren.ToArray())
				CopyTree(child.gameObject, go.transform, map);
			return go;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> mComponents = new List<Component>();
		internal bool mKeepOnLoad;
		public int layer;
		public bool isStatic;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			Engine.Register(this);
			AddComponent<Transform>();
		}

		public Transform transform { get { return (Transform)mComponents[0]; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		/// <summary>Awake runs at once, or after the scene is built while a scene loads.</summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.mGameObject = this;
			mComponents.Add(c);
			if (c is MonoBehaviour)
				Engine.Added((MonoBehaviour)(Component)c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in mComponents)
				if (c is T && !c.mDestroyed)
					return (T)c;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject mGameObject;

		internal virtual void Copied() { }

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }

		public T GetComponent<T>() where T : Component { return mGameObject.GetComponent<T>(); }

		public T[] GetComponents<T>() where T : Component
		{
			return mGameObject.mComponents.FindAll(c => c is T && !c.mDestroyed).ConvertAll(c => (T)c).ToArray();
		}

		/// <summary>Searches this object first, then its children, depth first.</summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>(GetComponents<T>());
			foreach (Transform child in transform.mChildren)
				found.AddRange(child.GetComponentsInChildren<T>());
			return found.ToArray();
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken;
		internal bool mStarted;

		internal override void Copied() { mAwoken = false; mStarted = false; }
	}

	/// <summary>Setting the parent keeps the local position, rotation and scale.</summary>
	public class Transform : Component
	{
		Transform mParent;
		internal List<Transform> mChildren = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>
		/// Unlike Unity, where assigning parent keeps the world position, rotation and scale, an
		/// object moved under a parent here lands at its old local values relative to that parent.
		/// </summary>
		public Transform parent
		{
			get { return mParent; }
			set
			{
				if ((object)mParent != null)
					mParent.mChildren.Remove(this);
				mParent = value;
				if ((object)value != null)
					value.mChildren.Add(this);
			}
		}

		public Transform root { get { return (object)mParent == null ? this : mParent.root; } }

		public Vector3 position
		{
			get { return (object)mParent == null ? localPosition : mParent.localToWorldMatrix.MultiplyPoint(localPosition); }
			set { localPosition = (object)mParent == null ? value : mParent.worldToLocalMatrix.MultiplyPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)mParent == null ? localRotation : mParent.rotation * localRotation; }
			set { localRotation = (object)mParent == null ? value : mParent.rotation.Inverse() * value; }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return (object)mParent == null ? local : mParent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.InverseTRS(localPosition, localRotation, localScale);
				return (object)mParent == null ? local : local * mParent.worldToLocalMatrix;
			}
		}
	}
}
