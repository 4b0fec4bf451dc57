// Stand-in for the Unity engine's UI modules (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems,
// UnityEngine.CanvasGroup): the components the scripts set and read, and button events. A button's event
// keeps persistent listeners (a target, a method name and a string, as the editor stores them; a copied
// tree points them at the copies) and listeners added from code (not copied, as in Unity). There is no
// layout or drawing, so no pointer is ever over a UI element: the host presses buttons by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public abstract class UnityEventBase
	{
		internal readonly List<(Object target, string method, string argument)> persistent = new List<(Object, string, string)>();
		internal abstract UnityEventBase CloneFor(Dictionary<Object, Object> map);
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> runtime = new List<UnityAction>();
		public void AddListener(UnityAction call) { runtime.Add(call); }
		// The host's side: a listener as the editor saves it, calling target.method(argument).
		public void AddPersistentListener(Object target, string method, string argument)
		{
			persistent.Add((target, method, argument));
		}
		internal override UnityEventBase CloneFor(Dictionary<Object, Object> map)
		{
			UnityEvent e = (UnityEvent)Activator.CreateInstance(GetType());
			foreach (var p in persistent) e.persistent.Add((map.ContainsKey(p.target) ? map[p.target] : p.target, p.method, p.argument));
			return e;
		}
		public void Invoke()
		{
			foreach (var p in persistent.ToArray())
			{
				if (!p.target) continue;
				MethodInfo m = p.target.GetType().GetMethod(p.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(string) }, null);
				try { m.Invoke(p.target, new object[] { p.argument }); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			}
			foreach (UnityAction a in runtime.ToArray())
			{
				try { a(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}

namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public int fontSize = 14;
	}

	public class Image : Graphic { }

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public bool isOn;
	}

	public class LayoutElement : Behaviour
	{
		public float minHeight = -1f;
		public float preferredHeight = -1f;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		public static EventSystem current;
		void Awake() { current = this; }
		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }
	}
}
