using UnityEngine;

/// <summary>
/// One crosshair shape under Crosshair2D: its type, a punch (a brief swell that eases back) and its
/// colour.
/// </summary>
public class Crosshair : MonoBehaviour
{
    public CrosshairType Type;
    public Vector3 OriginalScale { get; private set; }
    public Renderer Renderer { get { return GetComponent<Renderer>(); } }

    float punchTime = 0.3f, punchScale = 1.5f, punchLeft;

    public void Setup(float time, float scale)
    {
        punchTime = time;
        punchScale = scale;
        OriginalScale = transform.localScale;
    }

    public void Punch()
    {
        punchLeft = punchTime;
        transform.localScale = OriginalScale * punchScale;
    }

    public void SetColor(Color32 color)
    {
        if (Renderer != null) Renderer.material.color = color;
    }

    void Update()
    {
        if (punchLeft <= 0f) return;
        punchLeft -= Time.unscaledDeltaTime;
        transform.localScale = Vector3.Lerp(OriginalScale, OriginalScale * punchScale, Mathf.Clamp01(punchLeft / punchTime));
    }
}
