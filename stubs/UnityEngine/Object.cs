// Stand-in for the Unity engine's Object (UnityEngine); not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceId = 1;

		readonly int instanceId;
		string objectName = "";

		// Set once the object is gone; from then on it equals null.
		internal bool destroyed;
		// Set while OnDisable/OnDestroy run, so a second Destroy is ignored.
		internal bool destroying;

		public Object()
		{
			instanceId = nextInstanceId++;
		}

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		// A component reads and writes its GameObject's name.
		internal virtual string GetName()
		{
			return objectName;
		}

		internal virtual void SetName(string value)
		{
			objectName = value ?? "";
		}

		// A component made with new has no GameObject, so it counts as gone.
		internal virtual bool IsAlive
		{
			get { return !destroyed; }
		}

		public int GetInstanceID()
		{
			return instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		internal static bool Alive(Object o)
		{
			return !ReferenceEquals(o, null) && o.IsAlive;
		}

		// The null rule: a gone object equals null; two live references compare by identity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null);
			bool bNull = ReferenceEquals(b, null);
			if (aNull && bNull)
			{
				return true;
			}
			if (bNull)
			{
				return !a.IsAlive;
			}
			if (aNull)
			{
				return !b.IsAlive;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		// Queued; the object goes at the end of the current (or next) frame.
		public static void Destroy(Object obj)
		{
			if (!Alive(obj))
			{
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted.");
				return;
			}
			EngineLoop.QueueDestroy(obj);
		}

		// Marks a root GameObject (or a component's), which EngineLoop.UnloadScene then keeps.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if (go == null)
			{
				return;
			}
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.dontDestroyOnLoad = true;
		}

		// Live objects of type T on GameObjects active in the hierarchy.
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in EngineLoop.objects)
			{
				if (go.destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (go is T)
				{
					found.Add(go as T);
					continue;
				}
				foreach (Component c in go.components)
				{
					if (!c.destroyed && c is T)
					{
						found.Add(c as T);
					}
				}
			}
			return found.ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}
	}
}
