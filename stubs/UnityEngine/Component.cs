// Stand-in for the Unity engine's Component (UnityEngine); not Unity's code.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		// Set by AddComponent; a component made with new has none.
		internal GameObject go;

		public GameObject gameObject
		{
			get { return go; }
		}

		public Transform transform
		{
			// Gives null for a component made with new, which has no GameObject; in Unity a
			// component only comes from AddComponent and always has one.
			get { return go != null ? go.transform : null; }
		}

		internal override string GetName()
		{
			return go != null ? go.name : base.GetName();
		}

		internal override void SetName(string value)
		{
			if (go != null)
			{
				go.name = value;
			}
			else
			{
				base.SetName(value);
			}
		}

		internal override bool IsAlive
		{
			get { return !destroyed && go != null; }
		}

		public T GetComponent<T>()
		{
			return go != null ? go.GetComponent<T>() : default(T);
		}

		public Component GetComponent(Type type)
		{
			return go != null ? go.GetComponent(type) : null;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (go == null)
			{
				throw new NullReferenceException("SendMessage on a component that has no GameObject");
			}
			go.SendMessage(methodName, value, options);
		}
	}
}
