using UnityEngine;

/// <summary>
/// A bullet's trail: a strip from where the bullet started to the bullet, no longer than maxLength;
/// unpinned, it stays where it is and fades out, then returns to the pool.
/// </summary>
public class TrailSimpleStretch : MonoBehaviour
{
    public float maxLength;
    public float width;
    public float distanceFromBullet;
    public bool useOtherFadingMode;
    public float OtherFadingModeTime = 2f;
    public float length;
    public float alpha = 1f;
    private Vector3 start;
    private bool pinned;

    public void reStart()
    {
        start = transform.position;
        length = 0f;
        alpha = 1f;
        pinned = true;
    }

    public void Unpin()
    {
        pinned = false;
        transform.SetParent(null);
    }

    private void LateUpdate()
    {
        if (pinned)
        {
            length = Mathf.Min(Mathf.Max(Vector3.Distance(start, transform.position) - distanceFromBullet, 0f), maxLength);
            return;
        }
        alpha -= Time.deltaTime / (useOtherFadingMode ? OtherFadingModeTime : 0.25f);
        if (alpha <= 0f)
            PoolerScript.Instance.PoolObject(gameObject);
    }
}
