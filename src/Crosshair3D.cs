/*
 * Holds a four-arm crosshair whose arms spread apart by a static offset, and can build a stereo
 * aim ray from two eye cameras. The offset and the arm transforms are static, so SetOffset works
 * without an instance, but the arms it moves are those found by the most recent Awake.
 */
using UnityEngine;

[AddComponentMenu("SUPERHOT/Player/3D Crosshair")]
public class Crosshair3D : MonoBehaviour
{
    /// <summary>
    /// Extra spread added to initialOffset; SetOffset keeps the total spread at or below maxOffset.
    /// </summary>
    private static float offset = 0;

    private static float initialOffset = 0.15f;
    private static float maxOffset = 0.3f;
    private static float resizeSpeed = 10f;

    public static Ray ray;

    public LayerMask mask;
    private Camera cameraLeft;
    private Camera cameraRight;
    private float maxCrosshairDistance = 4f;

    private static Transform crosshairDisplay;
    private static Transform up;
    private static Transform down;
    private static Transform left;
    private static Transform right;

    private void Awake()
    {
        up = transform.Find("Up");
        down = transform.Find("Down");
        left = transform.Find("Left");
        right = transform.Find("Right");
    }

    private float currentCrosshairDistance;

    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// Jumps to the widest spread: 0.3 - 0.15 = 0.15 extra.
    /// </summary>
    public static void SetOffset()
    {
        offset = maxOffset - initialOffset;
    }

    /// <summary>
    /// Clamped only from above: 0.5 becomes 0.15, giving a total of 0.3, while negative values pass
    /// through unchanged.
    /// </summary>
    public static void SetOffset(float value)
    {
        offset = value;
        if (offset + initialOffset > maxOffset) offset = maxOffset - initialOffset;
    }

    private void RecalculateRay()
    {
        var R1 = cameraLeft.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        var R2 = cameraRight.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        // Averages the two eye rays into one centred ray.
        var rayFinal = new Ray((R1.origin + R2.origin) / 2f, (R1.direction + R2.direction) / 2f);

        RaycastHit hit;
        hit = new RaycastHit();

        if (Physics.Raycast(rayFinal.origin, rayFinal.direction, out hit, maxCrosshairDistance, mask.value))
        {
            Vector3 dir = rayFinal.origin - hit.point;
            // Passes the hit distance through TimeControl.MapRange, from the range 0.3 to 4 onto 1
            // to 4, and moves 20% of the way toward the result on each call; with no hit the
            // distance snaps to 4.
            float mappedVal = TimeControl.MapRange(dir.magnitude, 0.3f, maxCrosshairDistance, 1, maxCrosshairDistance);
            currentCrosshairDistance = Mathf.Lerp(currentCrosshairDistance, mappedVal, 0.2f);
        }
        else
        {
            currentCrosshairDistance = maxCrosshairDistance;
        }

        ray.origin = rayFinal.GetPoint(currentCrosshairDistance);
        ray.direction = rayFinal.direction;

        Debug.DrawRay(R1.origin, R1.GetPoint(100), Color.magenta);
        Debug.DrawRay(R2.origin, R2.GetPoint(100), Color.cyan);
        Debug.DrawRay(rayFinal.origin, rayFinal.GetPoint(100), Color.blue);
        Debug.DrawRay(ray.origin, ray.GetPoint(100), Color.yellow);
    }

    private void UpdateCrosshairPosition()
    {
        crosshairDisplay.position = ray.origin;
    }

    /// <summary>
    /// Exponential decay: each frame keeps 1 - deltaTime × 10 of the offset, e.g. 84% at 0.016 s.
    /// </summary>
    private static void DecreaseOffset()
    {
        offset -= offset * Time.deltaTime * resizeSpeed;
        ApplyOffset();
    }

    /// <summary>
    /// Each arm sits at plus or minus the total along its own axis and keeps its z.
    /// </summary>
    private static void ApplyOffset()
    {
        var total = offset + initialOffset;
        up.localPosition = new Vector3(0, total, up.localPosition.z);
        down.localPosition = new Vector3(0, -total, down.localPosition.z);
        left.localPosition = new Vector3(-total, 0, left.localPosition.z);
        right.localPosition = new Vector3(total, 0, right.localPosition.z);
    }
}
