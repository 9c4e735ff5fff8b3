using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pool of effects and block overlays. GetItem hands out a wrapper (from the game's views)
/// whose child 0 is the effect itself, so callers reach it as GetChild(0) or Find("Name/child").
/// Free wrappers wait inactive; a temporary return leaves the wrapper where it is (a block can
/// return its overlays while it walks its own children), a full return puts it under the pool
/// root. OnStartLevel brings the temporary ones home.
/// </summary>
public static class SweetopiaPool
{
	// The item name of every wrapper the pool made.
	private static readonly Dictionary<GameObject, string> names = new Dictionary<GameObject, string>(ReferenceEqualityComparer.Instance);
	private static readonly Dictionary<string, List<GameObject>> free = new Dictionary<string, List<GameObject>>();
	// Wrappers returned as temporary, still under their last parent.
	private static readonly List<GameObject> parked = new List<GameObject>();

	private static GameObject root;

	// Free wrappers live under this root, which outlives scenes.
	private static Transform Root
	{
		get
		{
			if (root == null)
			{
				root = new GameObject("SweetopiaPool");
				Object.DontDestroyOnLoad(root);
			}
			return root.transform;
		}
	}

	/// <summary>
	/// Makes wrappers until at least count of the item are free.
	/// </summary>
	public static void WarmUp(string name, int count)
	{
		List<GameObject> list = Free(name);
		while (list.Count < count)
		{
			list.Add(Create(name));
		}
	}

	/// <summary>
	/// A free wrapper (or a new one) under parent, null meaning the scene root, placed at the
	/// parent's origin and active.
	/// </summary>
	public static GameObject GetItem(string name, Transform parent)
	{
		List<GameObject> list = Free(name);
		GameObject go;
		if (list.Count > 0)
		{
			go = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			parked.Remove(go);
		}
		else
		{
			go = Create(name);
		}

		go.transform.SetParent(parent, false);
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.SetActive(true);
		return go;
	}

	/// <summary>
	/// Deactivates the wrapper and frees it. A temporary return leaves it under its parent until
	/// it is handed out again or the next level starts; otherwise it goes under the pool root.
	/// Objects the pool did not make are left alone.
	/// </summary>
	public static void Abandon(GameObject go, bool isTemp)
	{
		string name;
		if (go == null || !names.TryGetValue(go, out name))
		{
			return;
		}

		go.SetActive(false);

		List<GameObject> list = Free(name);
		if (!list.Contains(go))
		{
			list.Add(go);
		}

		if (isTemp)
		{
			if (!parked.Contains(go))
			{
				parked.Add(go);
			}
		}
		else
		{
			parked.Remove(go);
			go.transform.SetParent(Root, false);
		}
	}

	/// <summary>
	/// Brings every temporarily returned wrapper under the pool root, so none stays on (or goes
	/// away with) an object of the last level.
	/// </summary>
	public static void OnStartLevel()
	{
		Prune();
		for (int i = 0; i < parked.Count; ++i)
		{
			parked[i].transform.SetParent(Root, false);
		}
		parked.Clear();
	}

	// A new inactive wrapper under the pool root, from the game's views; an unknown name gets an
	// empty wrapper so the caller can go on.
	private static GameObject Create(string name)
	{
		Prune();

		GameObject wrapper = Views.Prefabs.Create(name);
		if (wrapper == null)
		{
			Debug.LogError("pool: no prefab " + name);
			wrapper = new GameObject(name);
			new GameObject(name).transform.SetParent(wrapper.transform, false);
		}

		wrapper.SetActive(false);
		wrapper.transform.SetParent(Root, false);
		names[wrapper] = name;
		return wrapper;
	}

	private static List<GameObject> Free(string name)
	{
		List<GameObject> list;
		if (!free.TryGetValue(name, out list))
		{
			list = new List<GameObject>();
			free[name] = list;
		}

		list.RemoveAll(go => go == null);
		return list;
	}

	// Drops wrappers that were destroyed (with a scene, or by the engine's reset).
	private static void Prune()
	{
		parked.RemoveAll(go => go == null);

		List<GameObject> dead = new List<GameObject>();
		foreach (GameObject go in names.Keys)
		{
			if (go == null)
			{
				dead.Add(go);
			}
		}
		for (int i = 0; i < dead.Count; ++i)
		{
			names.Remove(dead[i]);
		}
	}
}
