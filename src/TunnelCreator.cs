/*
 * Builds a tunnel from prefab parts placed end to end, then scrolls them along moveVector and
 * moves the front part to the back so the tunnel seems endless. Start places each instance at the
 * previous part's end point, copies lightmap and shadow settings from the source renderers, then
 * destroys the source entries. Update moves every part and checks the first part against
 * WhitePlane.
 */
using System.Collections.Generic;
using UnityEngine;

public class TunnelCreator : MonoBehaviour
{
    public float animateSpeed;
    public bool unscaledTime;
    public Vector3 moveVector;
    public List<GameObject> TunnelParts;
    public GameObject WhitePlane;
    List<TunnelPart> TunnelPartsDetails;
    float timeElapsed, proportion;
    Vector3 centerPosition;
    float centerDistance;

    void Start()
    {
        //create tunnel
        TunnelPartsDetails = new List<TunnelPart>();
        Vector3 currentWorldPosition = transform.position;
        TunnelPart previousTunnelPart = null;
        for (int i = 0; i < TunnelParts.Count; i++)
        {
            if (i > 0)
            {
                previousTunnelPart = TunnelPartsDetails[i - 1].GetComponent<TunnelPart>();
                currentWorldPosition = previousTunnelPart.EndPosition;
            }
            var currentGameobject = Instantiate(TunnelParts[i], currentWorldPosition, Quaternion.identity);
            currentGameobject.transform.parent = transform;
            var currentTunnelDetails = currentGameobject.GetComponent<TunnelPart>();
            if (currentTunnelDetails != null)
            {
                if (previousTunnelPart != null)
                {//adjust correct position of next tunnelpart
                    // Shifts the new part so its StartPoint lands on the previous EndPoint,
                    // whatever the offset between its pivot and its StartPoint.
                    currentGameobject.transform.position -= currentTunnelDetails.StartPosition - previousTunnelPart.EndPosition;
                }

                // Children are matched by index, and lightmap data and shadow mode are copied from
                // each source renderer to the instance.
                for (int j = 0; j < TunnelParts[i].transform.childCount; j++)
                {
                    var first = TunnelParts[i].GetComponent<TunnelPart>().TunnelPrefab.transform.GetChild(j).GetComponent<Renderer>();
                    var second = currentTunnelDetails.TunnelPrefab.transform.GetChild(j).GetComponent<Renderer>();
                    if (first != null && second != null)
                    {
                        second.lightmapIndex = first.lightmapIndex;
                        second.lightmapScaleOffset = first.lightmapScaleOffset;
                        second.shadowCastingMode = first.shadowCastingMode;
                    }
                }
                TunnelPartsDetails.Add(currentTunnelDetails);
            }
        }

        for (int i = 0; i < TunnelParts.Count; i++)
        {
            Destroy(TunnelParts[i]);
        }
        
        // The center is midway between the first part's pivot and the last part's StartPoint, and
        // centerDistance is half that span.
        centerPosition = (TunnelPartsDetails[0].gameObject.transform.position + TunnelPartsDetails[TunnelPartsDetails.Count - 1].StartPoint.transform.position) / 2;
        centerDistance = Vector3.Distance(centerPosition, TunnelPartsDetails[0].gameObject.transform.position);


    }
    void Update()
    {
        if (animateSpeed != 0)
        {

            // proportion is this frame's step and timeElapsed the running total; unscaledTime
            // decides whether timescale changes affect the scroll.
            proportion = unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            timeElapsed += unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            proportion  *= animateSpeed;

            foreach (TunnelPart tunnelpart in TunnelPartsDetails)
            {
                tunnelpart.transform.Translate( moveVector * proportion);
            }
        }
        // Once the second part's end is closer to WhitePlane than the first's, the first has
        // passed and goes to the back. At least two parts are needed.
        if ((TunnelPartsDetails[0].EndPosition - WhitePlane.transform.position).sqrMagnitude > (TunnelPartsDetails[1].EndPosition - WhitePlane.transform.position).sqrMagnitude)
        {
            var first = TunnelPartsDetails[0];
            var last = TunnelPartsDetails[TunnelPartsDetails.Count - 1].GetComponent<TunnelPart>();
            // Moves the part against moveVector by the span from its start to the last part's end,
            // placing it behind the last part; the list order then matches.
            first.gameObject.transform.position += -moveVector.normalized * Vector3.Distance(first.StartPosition, last.EndPosition);
            TunnelPartsDetails.Remove(first);
            TunnelPartsDetails.Add(first);
        }


    }
}
