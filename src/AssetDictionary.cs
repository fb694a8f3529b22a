/*
 * Turns a serialized array of key/object pairs into a string-keyed asset lookup. OnEnable, or the
 * first indexer read, calls Init, which clears the dictionary and rebuilds it from data.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "Asset Dictionary 1", menuName = "Gallarix/AssetDictionary", order = 1)]
public class AssetDictionary : ScriptableObject
{
    public UnityEngine.Object this[string key]
    {
        get
        {
            if (!wasInit)
            {
                Init();
            }

            // An absent key throws KeyNotFoundException.
            return dictionary[key];
        }

    }

    [SerializeField]
    private AssetKeyValuePair[] data;

    public Dictionary<string, UnityEngine.Object> dictionary = new Dictionary<string, UnityEngine.Object>();

    [Serializable]
    class AssetKeyValuePair
    {
        public string key;
        public UnityEngine.Object value;
    }

    private bool wasInit;

    private void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        wasInit = true;
        dictionary.Clear();
        foreach (var item in data)
        {
            // Add throws on a duplicate key, so each key in data must be unique.
            dictionary.Add(item.key, item.value);   
        }
    }
}
