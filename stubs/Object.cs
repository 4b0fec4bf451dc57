// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): a scene of game objects with components and a transform
// hierarchy. A destroyed object compares equal to null, as in Unity; Destroy takes effect at the end
// of the frame; Instantiate clones a game object with its children and components, copying the public
// (serialized) fields and pointing the copy's references inside the copied tree at the copies, as Unity
// does; the other fields start as a new component's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_name = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && IsNull(this)); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			Loop.destroyQueue.Add(obj);
		}

		/// <summary>
		/// Here a component is copied on its own and stays attached to the same game object. Unity
		/// instead clones the component's whole game object and returns the matching component of
		/// the copy.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			if (original is GameObject) return (T)(Object)GameObject.Clone((GameObject)(Object)original, null);
			Object copy = original.CloneAsset();
			copy.name = original.name + "(Clone)";
			return (T)copy;
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			if (original is GameObject) return (T)(Object)GameObject.Clone((GameObject)(Object)original, t => { t.position = position; t.rotation = rotation; });
			return Instantiate(original);
		}

		internal virtual Object CloneAsset() { Object o = (Object)MemberwiseClone(); o.destroyed = false; return o; }
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool awoken;
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public T GetComponent<T>() where T : class { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : class { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : class { return m_gameObject.GetComponentInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		public bool isActiveAndEnabled { get { return enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		public static void print(object message) { Debug.Log(message); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		bool m_active = true;
		public Transform transform;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types) : this(name, Array.IndexOf(types, typeof(RectTransform)) >= 0)
		{
			foreach (Type t in types)
			{
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
			}
		}
		GameObject(string name, bool rect)
		{
			this.name = name;
			transform = rect ? new RectTransform() : new Transform();
			transform.m_gameObject = this;
			components.Add(transform);
			Loop.scene.Add(this);
		}

		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy
		{
			get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public void SetActive(bool value)
		{
			if (m_active == value) return;
			m_active = value;
			if (value) Loop.AwakeTree(this);
		}

		public Component AddComponent(Type type)
		{
			Component c = Attach(type);
			Loop.AwakeComponent(c);
			return c;
		}
		Component Attach(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour) Loop.behaviours.Add((MonoBehaviour)c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components) if (c is T && !c.destroyed) return c as T;
			return null;
		}
		public T[] GetComponents<T>() where T : class
		{
			List<T> list = new List<T>();
			foreach (Component c in components) if (c is T && !c.destroyed) list.Add(c as T);
			return list.ToArray();
		}
		/// <summary>
		/// Unity's GetComponentInChildren skips inactive game objects by default, but this stub
		/// searches the object and all its descendants whether they are active or not.
		/// </summary>
		public T GetComponentInChildren<T>() where T : class
		{
			T c = GetComponent<T>();
			if (c != null) return c;
			foreach (Transform child in transform)
			{
				c = child.gameObject.GetComponentInChildren<T>();
				if (c != null) return c;
			}
			return null;
		}

		/// <summary>
		/// A name containing slashes is compared as one whole name here. Unity instead reads it as
		/// a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Loop.scene.ToArray())
			{
				if (go.name == name && !go.destroyed && go.activeInHierarchy) return go;
			}
			return null;
		}

		/// <summary>
		/// Unity throws when the tag is not defined, but this stub just gives an empty array for
		/// any tag no object carries.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Loop.scene) if (go.tag == tag && !go.destroyed && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}

		internal static GameObject Clone(GameObject original, Action<Transform> place)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> copies = new List<Component>();
			GameObject root = CopyTree(original, null, map, copies);
			root.name = original.name + "(Clone)";
			foreach (Component c in copies) Remap(c, map);
			if (place != null) place(root.transform);
			Loop.AwakeTree(root);
			return root;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> copies)
		{
			GameObject go = new GameObject(src.name, src.transform is RectTransform);
			go.tag = src.tag;
			go.m_active = src.m_active;
			src.transform.CopyTo(go.transform);
			if (parent != null) go.transform.SetParent(parent, false);
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = go.Attach(c.GetType());
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					{
						if (!f.IsInitOnly) f.SetValue(copy, f.GetValue(c));
					}
				}
				map[c] = copy;
				copies.Add(copy);
			}
			foreach (Transform child in src.transform) CopyTree(child.gameObject, go.transform, map, copies);
			return go;
		}

		// Points each reference field of a copied component that names an object of the copied tree at
		// that object's copy, and gives the copy its own arrays and events.
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					if (v is Object && map.ContainsKey((Object)v)) f.SetValue(c, map[(Object)v]);
					else if (v is Array)
					{
						Array a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++)
						{
							object e = a.GetValue(i);
							if (e is Object && map.ContainsKey((Object)e)) a.SetValue(map[(Object)e], i);
						}
						f.SetValue(c, a);
					}
					else if (v is Events.UnityEventBase) f.SetValue(c, ((Events.UnityEventBase)v).CloneFor(map));
				}
			}
		}
	}

	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();

		internal virtual void CopyTo(Transform t)
		{
			t.localPosition = localPosition;
			t.localRotation = localRotation;
			t.localScale = localScale;
		}

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		/// <summary>
		/// With worldPositionStays, only position and rotation are restored here. Unity also
		/// adjusts localScale to keep the world scale, but this stub leaves localScale unchanged.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			if (m_parent != null) m_parent.children.Remove(this);
			m_parent = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public void SetSiblingIndex(int index)
		{
			if (m_parent == null) return;
			m_parent.children.Remove(this);
			m_parent.children.Insert(Math.Min(index, m_parent.children.Count), this);
		}
		/// <summary>
		/// Only direct children whose name matches exactly are found here. Unity also accepts a
		/// path such as "a/b" that reaches deeper descendants.
		/// </summary>
		public Transform Find(string n)
		{
			foreach (Transform c in children) if (c.gameObject.name == n) return c;
			return null;
		}
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

		public Vector3 lossyScale
		{
			get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); }
		}
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set
			{
				if (m_parent == null) { localPosition = value; return; }
				Vector3 s = m_parent.lossyScale;
				Vector3 d = m_parent.rotation.inverse * (value - m_parent.position);
				localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent == null ? value : m_parent.rotation.inverse * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		internal override void CopyTo(Transform t)
		{
			base.CopyTo(t);
			((RectTransform)t).sizeDelta = sizeDelta;
		}
	}
}
