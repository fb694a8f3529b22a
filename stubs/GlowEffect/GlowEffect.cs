// Stand-in for the GlowEffect camera image effect: keeps its tint; draws nothing.
using UnityEngine;

public class GlowEffect : MonoBehaviour
{
    public Color glowTint;
}
