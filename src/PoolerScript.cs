/*
 * Keeps per-prefab object pools keyed by the ID on each prefab's PoolableObject. Pools set up in
 * the inspector are indexed in Awake, and GetObject and PoolObject create a pool on first use. In
 * each PrefabPool's list, index 0 is the next candidate: getting an object takes it from the front
 * and appends it to the back. The list therefore cycles oldest first, growing when the front
 * object is still active unless MaxCapacity has been reached.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class PoolerScript : MonoBehaviour {

    public static PoolerScript Instance;
    public int DefaultPoolCapacity = 10;
    public List<PrefabPool> PrefabPools = new List<PrefabPool>();
    protected Dictionary<int, PrefabPool> PoolerDictionary = new Dictionary<int, PrefabPool>();

    [ShowInDebug]
    public int LastId;

    private void Awake()
    {
        Instance = this;
        for (int i = 0; i < PrefabPools.Count; i++)
        {
            PrefabPool prefabPool = PrefabPools[i];
            // Dictionary.Add throws on a duplicate key, so each serialized pool needs a distinct
            // ID.
            PoolerDictionary.Add(prefabPool.ID, prefabPool);
        }
    }

    protected virtual void CreatePoolerList(GameObject prefabObject, int capacity = 0)
    {
        PrefabPool newPool = new PrefabPool();
        newPool.Prefab = prefabObject;
        // A capacity of 0 means the pool uses DefaultPoolCapacity.
        newPool.Capacity = capacity == 0 ? DefaultPoolCapacity : capacity;
        newPool.Init(gameObject.transform);
        PoolerDictionary.Add(newPool.Prefab.GetComponent<PoolableObject>().ID, newPool);
    }

    public virtual GameObject GetObject(GameObject prefabObject)
    {
        GameObject go = null;
        // A prefab without a PoolableObject returns null.
        if (prefabObject.GetComponent<PoolableObject>() != null)
        {
            int prefabID = prefabObject.GetComponent<PoolableObject>().ID;
            if (!PoolerDictionary.ContainsKey(prefabID))
            {
                CreatePoolerList(prefabObject);
            }
            go = PoolerDictionary[prefabID].GetPooledObject();
        }
        return go;
    }

    public virtual void PoolObject(GameObject go)
    {
        PoolableObject poolableObject = go.GetComponent<PoolableObject>();
        if (poolableObject != null)
        {
            int prefabID = poolableObject.ID;
            if (!PoolerDictionary.ContainsKey(prefabID))
            {
                // When an unknown object is pooled, that object becomes the prefab of the new
                // pool, so the pool is prewarmed with copies of it.
                CreatePoolerList(go);
            }
            PoolerDictionary[prefabID].PoolEnter(poolableObject);
        }
    }

    [System.Serializable]
    public class PrefabPool
    {
        public GameObject Prefab;
        public int ID = -1;
        public int Capacity = 10;
        public int MaxCapacity;
        public List<PoolableObject> GameObjects = new List<PoolableObject>();
        public Transform Folder;

        public virtual void Init(Transform parent)
        {
            if (Prefab != null)
            {
                if (Prefab.GetComponent<PoolableObject>() != null)
                {
                    if (Folder == null)
                    {
                        GameObject go = new GameObject(Prefab.name);
                        Folder = go.transform;
                        Folder.SetParent(parent);
                    }

                    if (GameObjects.Count == 0)
                    {
                        GameObject go;
                        PoolableObject poolableObject;
                        // Each prewarmed copy gets Awake called to fill its array, then goes
                        // through PoolEnter, so it ends up inactive under Folder.
                        for (int i = 0; i < Capacity; i++)
                        {
                            go = Instantiate(Prefab);
                            poolableObject = go.GetComponent<PoolableObject>();
                            poolableObject.Awake();
                            this.PoolEnter(poolableObject);
                            GameObjects.Add(poolableObject);
                        }
                    }

                    ID = Prefab.GetComponent<PoolableObject>().ID;
                }
            }
        }

        public virtual void PoolEnter(PoolableObject poolableObject)
        {
            poolableObject.OnPoolEnter();
            poolableObject.gameObject.SetActive(false);
            if (poolableObject.transform.parent != Folder)
            {
                poolableObject.transform.SetParent(Folder);
            }
        }

        public virtual void PoolExit(PoolableObject poolableObject)
        {
            poolableObject.gameObject.SetActive(true);
            poolableObject.OnPoolExit();
        }

        public virtual GameObject GetPooledObject()
        {
            GameObject go = null;
            // An inactive front entry is free to reuse; this step needs the list to hold at least
            // one entry.
            if (GameObjects[0].IsReady()) // Pooled object is NOT in use -- Re use it
            {
                go = GameObjects[0].gameObject;
                go.transform.parent = null;
                GameObjects.RemoveAt(0);
            }
            else
            {
                // A MaxCapacity of 0 means no limit; for example, with MaxCapacity 3 and three
                // active objects, the oldest one is taken over.
                if (GameObjects.Count < MaxCapacity || MaxCapacity == 0) // It's in use, expand pool capacity
                {
                    go = Instantiate(Prefab);
                }
                else // MaxCapacity reached -- Use the head of the queue -- Oldest live
                {
                    go = GameObjects[0].gameObject;
                    GameObjects.RemoveAt(0);
                    go.transform.parent = null;
                }
                // A new or taken-over object goes through PoolEnter first, so OnPoolEnter resets
                // it before PoolExit reactivates it.
                this.PoolEnter(go.GetComponent<PoolableObject>());
            }
            if (go != null)
            {
                PoolableObject poolableObject = go.GetComponent<PoolableObject>();
                this.PoolExit(poolableObject);
                // The object is appended to the back, which puts it last in reuse order; a freshly
                // instantiated object makes the list grow by one.
                GameObjects.Add(poolableObject);
                go.transform.parent = Folder;
            }
            return go;
        }
    }
}
