/*
 * Queues actions from any thread and runs them on Unity's main thread in Update of one persistent
 * object; each action runs outside the lock, so it may queue more, which the same drain also runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThreadMerger : MonoBehaviour
{
	Queue<Action> actions = new Queue<Action>();

	static ThreadMerger _instance;
	static ThreadMerger instance
	{
		get
		{
			if (_instance == null)
			{
				print("Making a ThreadMergrtObj");
				var go = new GameObject { name = "ThreadMerger" };
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<ThreadMerger>();
			}
			return _instance;
		}
	}
	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
	}

	void Update()
	{
		while (true)
		{
			Action next;
			lock (actions)
			{
				if (actions.Count == 0)
					break;
				next = actions.Dequeue();
			}
			next();
		}

	}

	public static void CallNextUpdate(Action a)
	{
		lock (instance.actions)
		{
			instance.actions.Enqueue(a);
		}
	}


	/// <summary>
	/// Run this on the main thread first, since the getter may create a GameObject.
	/// </summary>
	public static void Init()
	{
		// Accessing the instance creates the merger object when it is missing.
		var merger = instance;
	}
}
