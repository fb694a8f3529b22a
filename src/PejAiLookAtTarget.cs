using UnityEngine;

/// <summary>
/// This class is required by Look at targets released with PEJ Alpha (RC) version
/// </summary>
public class PejAiLookAtTarget : PejAiTarget
{
    public Transform Head;

    public override Transform Pivot
    {
        get
        {
            return Head;
        }
    }

    protected override void CorrectPosition()
    {
        // Keeps the target in front of Body. The local z is mirrored to positive and held at 0.5
        // or more; for example, -0.2 becomes 0.5 and -3 becomes 3.
        Vector3 localPos = Body.InverseTransformPoint(transform.position);
        localPos.z = Mathf.Abs(localPos.z);
        if (localPos.z <= 0.5f)
        {
            localPos.z = 0.5f;
        }

        transform.position = Body.TransformPoint(localPos);
    }
}
