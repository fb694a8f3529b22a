/*
 * Staggers the startTimeOffset of each piCyberSequencer on this object and its children once, in
 * Awake, then removes itself.
 */
using UnityEngine;

public class piCyberOffseter : MonoBehaviour {
    public float incrementalTimeOffset = 0.1f;

    void Awake()
    {
        float offset = incrementalTimeOffset;
        piCyberSequencer[] seqs = gameObject.GetComponentsInChildren<piCyberSequencer>();
        for (int i = 0; i < seqs.Length; ++i)
        {
            // The offset is incremented before use, so with 0.1 the first sequencer gets 0.2, the
            // next 0.3.
            offset += incrementalTimeOffset;
            seqs[i].startTimeOffset += offset;
        }
        Destroy(this);
    }
    void Update()
    {
        
    }
}
