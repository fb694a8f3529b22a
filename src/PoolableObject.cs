/*
 * Fans pool enter and exit notifications out to the IPoolable components listed in
 * PoolableComponents. Awake copies that list into an array, so entries added later through
 * AddComponents only take effect after FillIPoolableArray runs again; PoolerScript also calls
 * Awake directly on new instances. IsReady reports the object as free for reuse while it is
 * inactive.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolableObject : MonoBehaviour, IPoolable {
    [ShowInDebug]
    public List<Component> PoolableComponents = new List<Component>();

    [ShowInDebug]
    public int ID = -1;
    [ShowInDebug]
    public LanridorThis[] LanridorThisArray;

    protected IPoolable[] poolableComponents;

    // Use this for initialization
    public void Awake () {
        FillIPoolableArray();
    }

    public void OnPoolEnter()
    {
        for (int i = 0; i < poolableComponents.Length; i++)
        {
            IPoolable poolable = poolableComponents[i];
            poolable.OnPoolEnter();
        }
    }

    public void OnPoolExit()
    {
        for (int i = 0; i < poolableComponents.Length; i++)
        {
            IPoolable poolable = poolableComponents[i];
            poolable.OnPoolExit();
        }
    }

    protected void AddComponents(Component[] components)
    {
        for (int i = 0; i < components.Length; i++)
        {
            Component component = components[i];
            // This component is excluded so that its own OnPoolEnter does not call itself.
            if (component is IPoolable && component != this)
            {
                PoolableComponents.Add(component);
            }
        }
    }

    public void StartRecording()
    {
        for(int i = 0; i < LanridorThisArray.Length; i++)
        {
            LanridorThisArray[i].StartRecording();
        }
    }

    protected void FillIPoolableArray()
    {
        poolableComponents = new IPoolable[PoolableComponents.Count];
        for (int i = 0; i < PoolableComponents.Count; i++)
        {
            poolableComponents[i] = PoolableComponents[i] as IPoolable;
        }
    }

    public bool IsReady()
    {
        return !gameObject.activeSelf;
    }
}
