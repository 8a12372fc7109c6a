// Stand-in for Unity's UI module (UnityEngine.UI, UnityEngine.Events, Canvas): plain components
// that keep their state. A Button's onClick holds runtime listeners and the persistent calls a
// scene or prefab file lists; the host invokes it for a click.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Canvas : Behaviour { }
}

namespace UnityEngine.Events
{
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string method;
	}

	[Serializable]
	public class UnityEvent
	{
		[SerializeField] private List<PersistentCall> calls;
		private readonly List<Action> listeners = new List<Action>();

		public void AddListener(Action call) { listeners.Add(call); }

		public void Invoke()
		{
			foreach (var call in calls)
			{
				var components = call.target is GameObject go ? go.components.ToArray() : new Component[] { (Component)call.target };
				foreach (var c in components)
				{
					var method = c.GetType().GetMethod(call.method, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
					if (method != null)
					{
						method.Invoke(c, null);
						break;
					}
				}
			}
			foreach (var listener in listeners.ToArray())
				listener();
		}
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
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public bool preserveAspect;
	}

	public class Button : Behaviour
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Behaviour
	{
		public float value;
	}

	public class HorizontalOrVerticalLayoutGroup : Behaviour
	{
		public float spacing;
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
