/*
 * Builds a corridor of prefab chunks as children of this object. GenerateCorridorFromSequence
 * clears old children, expands the run-length CorridorSequence and maps each symbol to a
 * DefinedSegments prefab. It places one chunk per symbol, repeated repeatCount times, each one
 * unit further along world Z and twisted a further angle, with an optional end-recording trigger
 * at the last position.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class piCyberCorridorTool : MonoBehaviour {
    public string CorridorSequence = "";

    public int repeatCount = 1;
    public Vector3 scale;
    public List<piCyberCorridorSegment> DefinedSegments;
    public float angle;
    private float angleAccumulated = 0;
    public bool addEndRecordingTrigger = false;

    // Use this for initialization
    void Start () {
		
	}

    /// <summary>
    /// DestroyImmediate detaches each child at once, so index 0 holds the next remaining child; the
    /// count is read before the loop starts.
    /// </summary>
    public void Clear()
    {
        int count = transform.childCount;
        for (int i = 0; i < count; ++i)
        {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Expands digit prefixes into repeats, so "3a2b" gives "aaabb" and "12c" gives twelve c's;
    /// characters without a prefix are copied once.
    /// </summary>
    private string GetTranslatedCorridorSequence(string input)
    {
        StringBuilder sb = new StringBuilder();

        string ch = "";
        for (int i = 0; i < input.Length; ++i)
        {
            if (isInt(input[i]))
            {
                ch += input[i];
            }
            else
            {
                if (string.IsNullOrEmpty(ch))
                {
                    sb.Append(input[i]);
                    continue;
                }
                else
                {
                    int repeatCount = int.Parse(ch);
                    for (int j = 0; j < repeatCount; ++j)
                    {
                        sb.Append(input[i]);
                    }
                    ch = "";
                }

            }
        }

        return sb.ToString();
    }

    private bool isInt(char c)
    {
       if (c == '0' || c == '1' || c == '1' || c == '2' || c == '3' || c == '4' || c == '5' || c == '6' || c == '7' || c == '8' || c == '9')
        {
            return true;
        }

        return false;
    }

    public void GenerateCorridorFromSequence()
    {
        Clear();

        // Counts every symbol, matched or not, so an unknown symbol leaves a one-unit gap.
        int counter = 0;

        string cor = GetTranslatedCorridorSequence(CorridorSequence);
        Debug.Log(cor);

        for (int j = 0; j < repeatCount; ++j)
        {
            for (int i = 0; i < cor.Length; ++i)
            {
                GameObject p = GetPrefabByChar(cor[i]);
                if (p != null)
                {
                    AddChunk(counter, p);
                }

                counter++;
            }
        }

        if (addEndRecordingTrigger)
        {
            // Places the trigger at the last symbol's position; an empty sequence puts it at -1.
            AddEndRecordingTrigger(counter - 1);
        }
    }

    /// <summary>
    /// Returns the prefab of the first segment whose symbol starts with c, or null.
    /// </summary>
    private GameObject GetPrefabByChar(char c)
    {
        for (int i = 0; i < DefinedSegments.Count; ++i)
        {
            if (DefinedSegments[i].symbol[0] == c)
            {
                return DefinedSegments[i].prefab;
            }
        }
        return null;
    }
    
    // Update is called once per frame
    void Update () {
		
	}

    private void AddChunk(int position, GameObject prefab)
    {
        GameObject chunk = Instantiate(prefab);
        chunk.name = "ChunkPos: " + position.ToString();
        chunk.transform.parent = this.transform;
        // angleAccumulated grows by angle per chunk and Clear leaves it as is, so the twist
        // carries over into the next generation.
        chunk.transform.RotateAroundLocal(Vector3.forward, angleAccumulated);
        chunk.transform.localScale = scale;
        // Z advances one world unit per position, whatever the scale.
        chunk.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + position);
        chunk.SetActive(true);

        angleAccumulated += angle;
    }

    private void AddEndRecordingTrigger(int position)
    {
        GameObject trigger = new GameObject();
        trigger.AddComponent<BoxCollider>().isTrigger = true;
        trigger.AddComponent<endTextRecordingTrigger>();

        trigger.name = "EndingTrigger: " + position.ToString();
        trigger.transform.parent = this.transform;
        trigger.transform.localScale = scale;
        trigger.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + position);
        trigger.SetActive(true);
    }
}
