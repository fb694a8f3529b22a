// A corridor chunk for piCyberCorridorTool: the letter that names it in a sequence and the prefab it places.
using System;
using UnityEngine;

[Serializable]
public class piCyberCorridorSegment
{
    public string symbol;
    public GameObject prefab;
}
