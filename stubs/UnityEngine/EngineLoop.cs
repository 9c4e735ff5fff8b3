// Not a Unity API: the player loop the host and tests drive (runs frames, messages, coroutines, invokes, destruction).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		// Every live GameObject and MonoBehaviour, in creation order.
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
		static readonly List<Object> destroyQueue = new List<Object>();
		// True from the end-of-frame step until the next Frame begins.
		static bool pastEndOfFrame = true;

		// Slack for time comparisons.
		const double Epsilon = 1e-6;
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		class InvokeTimer
		{
			public MonoBehaviour owner;
			public string methodName;
			public double due;
			public bool cancelled;
		}

		class Messages
		{
			public MethodInfo awake, onEnable, start, update, lateUpdate, onDisable, onDestroy;
		}

		static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();

		// One frame: time, Start, Update, coroutines, invokes, LateUpdate, end-of-frame coroutines, destruction, input.
		public static void Frame(float deltaTime)
		{
			Time.frameCount++;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.timeD += Time.deltaTime;
			Time.realtimeD += deltaTime;
			pastEndOfFrame = false;
			Input.BeginFrame();

			MonoBehaviour[] snapshot = behaviours.ToArray();
			foreach (MonoBehaviour b in snapshot)
			{
				if (b.live && !b.destroyed && !b.started)
				{
					b.started = true;
					IEnumerator routine = Call(b, MessagesOf(b).start, null) as IEnumerator;
					if (routine != null)
					{
						StartRoutine(b, routine, null);
					}
				}
			}
			foreach (MonoBehaviour b in snapshot)
			{
				if (b.live && !b.destroyed && b.started)
				{
					Call(b, MessagesOf(b).update, null);
				}
			}
			RunCoroutines(false);
			RunInvokes();
			foreach (MonoBehaviour b in snapshot)
			{
				if (b.live && !b.destroyed && b.started)
				{
					Call(b, MessagesOf(b).lateUpdate, null);
				}
			}
			pastEndOfFrame = true;
			RunCoroutines(true);
			FlushDestroyQueue();
			Input.EndFrame();
		}

		// Destroys every object at once and clears all loop state, Input and Time; PlayerPrefs is read
		// from its file again: the next frames are a new launch (for tests).
		public static void Reset()
		{
			for (int pass = 0; pass < 10 && objects.Count > 0; pass++)
			{
				foreach (GameObject go in objects.ToArray())
				{
					if (!go.destroyed && ReferenceEquals(go.transform.parentTransform, null))
					{
						DestroyGameObject(go);
					}
				}
			}
			foreach (GameObject go in objects.ToArray())
			{
				MarkDestroyed(go);
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			pastEndOfFrame = true;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reload();
		}

		// Destroys every root GameObject not marked by Object.DontDestroyOnLoad.
		public static void UnloadScene()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && !go.dontDestroyOnLoad && ReferenceEquals(go.transform.parentTransform, null))
				{
					DestroyGameObject(go);
				}
			}
		}

		// ---- lifecycle ----

		// Brings a behaviour's Awake / OnEnable / OnDisable up to date with enabled and activeInHierarchy.
		internal static void Refresh(MonoBehaviour b)
		{
			if (b.destroyed || b.destroying || b.go == null)
			{
				return;
			}
			bool active = b.go.activeInHierarchy;
			if (active && !b.awoken)
			{
				b.awoken = true;
				Call(b, MessagesOf(b).awake, null);
				if (b.destroyed || b.destroying)
				{
					return;
				}
				active = b.go.activeInHierarchy;
			}
			bool wanted = active && b.enabled;
			if (!active)
			{
				// A deactivated GameObject's coroutines stop, enabled or not.
				StopCoroutines(c => ReferenceEquals(c.owner, b));
			}
			if (wanted && !b.live)
			{
				b.live = true;
				Call(b, MessagesOf(b).onEnable, null);
			}
			else if (!wanted && b.live)
			{
				b.live = false;
				Call(b, MessagesOf(b).onDisable, null);
			}
		}

		// Refreshes every behaviour in the tree, parents first.
		internal static void RefreshTree(Transform root)
		{
			List<MonoBehaviour> found = new List<MonoBehaviour>();
			CollectBehaviours(root, found);
			foreach (MonoBehaviour b in found)
			{
				Refresh(b);
			}
		}

		static void CollectBehaviours(Transform t, List<MonoBehaviour> found)
		{
			foreach (Component c in t.go.components)
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (!ReferenceEquals(b, null))
				{
					found.Add(b);
				}
			}
			foreach (Transform child in t.children)
			{
				CollectBehaviours(child, found);
			}
		}

		static void CollectObjects(Transform t, List<GameObject> found)
		{
			found.Add(t.go);
			foreach (Transform child in t.children)
			{
				CollectObjects(child, found);
			}
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!destroyQueue.Contains(obj))
			{
				destroyQueue.Add(obj);
			}
		}

		static void FlushDestroyQueue()
		{
			// OnDestroy may queue more; a few rounds take those too.
			for (int round = 0; round < 100 && destroyQueue.Count > 0; round++)
			{
				Object[] batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object obj in batch)
				{
					DestroyNow(obj);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject)
			{
				DestroyGameObject((GameObject)obj);
			}
			else if (obj is Component)
			{
				DestroyComponent((Component)obj);
			}
			else if (!ReferenceEquals(obj, null))
			{
				obj.destroyed = true;
			}
		}

		// OnDisable on every live behaviour of the tree, then OnDestroy on those that woke; children go too.
		static void DestroyGameObject(GameObject go)
		{
			if (go.destroyed || go.destroying)
			{
				return;
			}
			List<GameObject> tree = new List<GameObject>();
			CollectObjects(go.transform, tree);
			foreach (GameObject g in tree)
			{
				g.destroying = true;
				foreach (Component c in g.components)
				{
					c.destroying = true;
				}
			}
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (!ReferenceEquals(b, null))
					{
						Shutdown(b);
					}
				}
			}
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (!ReferenceEquals(b, null) && b.awoken)
					{
						Call(b, MessagesOf(b).onDestroy, null);
					}
				}
			}
			// Children added while the messages ran go as well.
			List<GameObject> now = new List<GameObject>();
			CollectObjects(go.transform, now);
			foreach (GameObject g in now)
			{
				if (!tree.Contains(g))
				{
					tree.Add(g);
				}
			}
			foreach (GameObject g in tree)
			{
				MarkDestroyed(g);
			}
			// Unhook from parents that stay (a message may have moved a child elsewhere).
			foreach (GameObject g in tree)
			{
				Transform p = g.transform.parentTransform;
				if (!ReferenceEquals(p, null) && !p.go.destroyed)
				{
					p.children.Remove(g.transform);
					g.transform.parentTransform = null;
				}
			}
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed || c.destroying || c.go == null)
			{
				return;
			}
			c.destroying = true;
			MonoBehaviour b = c as MonoBehaviour;
			if (!ReferenceEquals(b, null))
			{
				Shutdown(b);
				if (b.awoken)
				{
					Call(b, MessagesOf(b).onDestroy, null);
				}
				behaviours.Remove(b);
			}
			c.go.components.Remove(c);
			c.destroyed = true;
		}

		static void MarkDestroyed(GameObject g)
		{
			foreach (Component c in g.components)
			{
				c.destroyed = true;
			}
			g.destroyed = true;
		}

		// OnDisable if it was enabled; its coroutines and invokes end.
		static void Shutdown(MonoBehaviour b)
		{
			StopCoroutines(c => ReferenceEquals(c.owner, b));
			CancelInvokes(b, null);
			if (b.live)
			{
				b.live = false;
				Call(b, MessagesOf(b).onDisable, null);
			}
		}

		// ---- messages by name ----

		static Messages MessagesOf(MonoBehaviour b)
		{
			Type type = b.GetType();
			Messages m;
			if (!messageCache.TryGetValue(type, out m))
			{
				m = new Messages();
				m.awake = FindMethod(type, "Awake");
				m.onEnable = FindMethod(type, "OnEnable");
				m.start = FindMethod(type, "Start");
				m.update = FindMethod(type, "Update");
				m.lateUpdate = FindMethod(type, "LateUpdate");
				m.onDisable = FindMethod(type, "OnDisable");
				m.onDestroy = FindMethod(type, "OnDestroy");
				messageCache[type] = m;
			}
			return m;
		}

		// A parameterless instance method of any access, on the type or a base below MonoBehaviour.
		static MethodInfo FindMethod(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, AnyInstance, null, Type.EmptyTypes, null);
				if (m != null)
				{
					return m;
				}
			}
			return null;
		}

		// Runs a method; what it throws goes to Debug.LogException and the loop goes on.
		static object Call(MonoBehaviour b, MethodInfo m, object[] args)
		{
			if (m == null)
			{
				return null;
			}
			try
			{
				return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		// SendMessage: the method of that name taking value (or nothing); false if there is none.
		internal static bool CallByName(MonoBehaviour b, string methodName, object value)
		{
			MethodInfo one = null;
			MethodInfo none = null;
			for (Type t = b.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(AnyInstance))
				{
					if (m.Name != methodName || m.IsGenericMethodDefinition)
					{
						continue;
					}
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 && none == null)
					{
						none = m;
					}
					else if (ps.Length == 1 && one == null && Accepts(ps[0].ParameterType, value))
					{
						one = m;
					}
				}
			}
			if (one != null && (value != null || none == null))
			{
				Call(b, one, new object[] { value });
				return true;
			}
			if (none != null)
			{
				Call(b, none, null);
				return true;
			}
			return false;
		}

		static bool Accepts(Type parameterType, object value)
		{
			if (value == null)
			{
				return !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null;
			}
			return parameterType.IsInstanceOfType(value);
		}

		// StartCoroutine(name[, value]): calls the IEnumerator method of that name.
		internal static IEnumerator CallRoutineByName(MonoBehaviour b, string methodName, object value)
		{
			for (Type t = b.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(AnyInstance))
				{
					if (m.Name != methodName || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
					{
						continue;
					}
					int count = m.GetParameters().Length;
					if (count == 0)
					{
						return Call(b, m, null) as IEnumerator;
					}
					if (count == 1)
					{
						return Call(b, m, new object[] { value }) as IEnumerator;
					}
				}
			}
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}

		// ---- coroutines ----

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: the routine is null.");
				return null;
			}
			if (!Object.Alive(owner) || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		// Runs the routine to its next yield and records what it waits for.
		static void Step(Coroutine c)
		{
			if (c.done || c.running)
			{
				return;
			}
			c.running = true;
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			c.running = false;
			if (c.done)
			{
				return;
			}
			if (!more)
			{
				Finish(c, true);
				return;
			}
			object y = c.routine.Current;
			c.waitFor = null;
			c.waitEndOfFrame = false;
			c.wakeTime = 0;
			c.resumeFrame = Time.frameCount + 1;
			if (y is WaitForSeconds)
			{
				c.wakeTime = Time.timeD + ((WaitForSeconds)y).seconds;
			}
			else if (y is WaitForEndOfFrame)
			{
				c.waitEndOfFrame = true;
				c.resumeFrame = pastEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
			}
			else if (y is Coroutine)
			{
				WaitFor(c, (Coroutine)y);
			}
			else if (y is IEnumerator)
			{
				// A plain IEnumerator runs nested, as if started with StartCoroutine.
				WaitFor(c, StartRoutine(c.owner, (IEnumerator)y, null));
			}
			// Anything else (null included) resumes next frame.
		}

		// An inner coroutine that is already over resumes the waiter next frame.
		static void WaitFor(Coroutine c, Coroutine inner)
		{
			if (inner != null && !inner.done)
			{
				c.waitFor = inner;
				inner.waiters.Add(c);
			}
		}

		// Ends a coroutine; those waiting on it go on at once if it ran out, next frame if it was stopped.
		static void Finish(Coroutine c, bool ranOut)
		{
			c.done = true;
			Coroutine[] waiting = c.waiters.ToArray();
			c.waiters.Clear();
			foreach (Coroutine w in waiting)
			{
				if (w.done || w.waitFor != c)
				{
					continue;
				}
				w.waitFor = null;
				w.resumeFrame = Time.frameCount + 1;
				if (ranOut)
				{
					Step(w);
				}
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			Coroutine[] snapshot = coroutines.ToArray();
			foreach (Coroutine c in snapshot)
			{
				if (c.done)
				{
					continue;
				}
				if (!Object.Alive(c.owner) || !c.owner.go.activeInHierarchy)
				{
					Finish(c, false);
					continue;
				}
				if (c.waitFor != null || c.waitEndOfFrame != endOfFrame || Time.frameCount < c.resumeFrame)
				{
					continue;
				}
				if (c.wakeTime > Time.timeD + Epsilon)
				{
					continue;
				}
				Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && match(c))
				{
					Finish(c, false);
				}
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay)
		{
			if (!Object.Alive(owner))
			{
				return;
			}
			InvokeTimer t = new InvokeTimer();
			t.owner = owner;
			t.methodName = methodName;
			t.due = Time.timeD + delay;
			invokes.Add(t);
		}

		// Timers whose time has come fire once; they fire on inactive objects too, not on destroyed ones.
		static void RunInvokes()
		{
			InvokeTimer[] snapshot = invokes.ToArray();
			foreach (InvokeTimer t in snapshot)
			{
				if (t.cancelled)
				{
					continue;
				}
				if (!Object.Alive(t.owner))
				{
					t.cancelled = true;
					continue;
				}
				if (t.due > Time.timeD + Epsilon)
				{
					continue;
				}
				t.cancelled = true;
				MethodInfo m = FindMethod(t.owner.GetType(), t.methodName);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.methodName + " couldn't be called.");
				}
				else
				{
					Call(t.owner, m, null);
				}
			}
			invokes.RemoveAll(t => t.cancelled);
		}

		internal static void CancelInvokes(MonoBehaviour owner, string methodName)
		{
			foreach (InvokeTimer t in invokes)
			{
				if (ReferenceEquals(t.owner, owner) && (methodName == null || t.methodName == methodName))
				{
					t.cancelled = true;
				}
			}
		}
	}
}
