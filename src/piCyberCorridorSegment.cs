using System;
using UnityEngine;

/// <summary>
/// A corridor chunk for piCyberCorridorTool: the letter that names it in a sequence and the prefab
/// it places.
/// </summary>
[Serializable]
public class piCyberCorridorSegment
{
    public string symbol;
    public GameObject prefab;
}
