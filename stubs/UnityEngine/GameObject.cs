// Stand-in for the Unity engine's GameObject (UnityEngine); not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// The Transform first, then the rest in the order they were added.
		internal readonly List<Component> components = new List<Component>();
		internal bool dontDestroyOnLoad;

		readonly Transform tr;
		bool activeSelfFlag = true;
		string tagName = "Untagged";

		// A new GameObject is active and sits at the scene root.
		public GameObject(string name)
		{
			this.name = name;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			EngineLoop.objects.Add(this);
		}

		public Transform transform
		{
			get { return tr; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return tagName; }
			set { tagName = value ?? "Untagged"; }
		}

		public bool activeSelf
		{
			get { return activeSelfFlag; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = tr; !ReferenceEquals(t, null); t = t.parentTransform)
				{
					if (!t.go.activeSelfFlag)
					{
						return false;
					}
				}
				return true;
			}
		}

		// Runs Awake/OnEnable or OnDisable on every behaviour whose state changes, children too.
		public void SetActive(bool value)
		{
			if (destroyed || activeSelfFlag == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			if (was != activeInHierarchy)
			{
				EngineLoop.RefreshTree(tr);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return AddComponent(typeof(T)) as T;
		}

		// On an active GameObject a MonoBehaviour gets Awake then OnEnable at once.
		public Component AddComponent(Type componentType)
		{
			if (destroyed)
			{
				return null;
			}
			if (componentType == typeof(Transform))
			{
				return tr;
			}
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent: cannot add " + componentType + " to " + name);
				return null;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				EngineLoop.behaviours.Add(mb);
				EngineLoop.Refresh(mb);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && c is T)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (!c.destroyed && c is T)
				{
					found.Add((T)(object)c);
				}
			}
			return found.ToArray();
		}

		// Calls the method of that name on each MonoBehaviour here; inactive GameObjects get nothing.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (!destroyed && activeInHierarchy)
			{
				foreach (Component c in components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (!ReferenceEquals(mb, null) && !mb.destroyed && EngineLoop.CallByName(mb, methodName, value))
					{
						received = true;
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
	}
}
