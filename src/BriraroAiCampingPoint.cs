/*
 * Marks a spot in the scene where the AI can camp, giving the spot's position, facing and a focus
 * transform. It registers with the AIEnvironment singleton while enabled and unregisters when
 * disabled. Each enable also resets Checked to false.
 */
using UnityEngine;

public class BriraroAiCampingPoint : MonoBehaviour {
    [ShowInDebug]
    public GameObject bodyFocus;

    public Vector3 Position {
        get {
            return transform.position;
        }
    }

    public Vector3 Direction {
        get {
            return transform.forward;
        }
    }

    public Transform BodyFocus {
        get {
            // bodyFocus must be assigned before this is read.
            return bodyFocus.transform;
        }
    }

    public bool Checked { get; set; }

    void OnEnable() {
        AIEnvironment.Instance.RegisterCampingPoint(this);
        Checked = false;
    }

    void OnDisable() {
        AIEnvironment.Instance.UnregisterCampingPoint(this);
    }

    /// <summary>
    /// Draws the icon half a unit above the point with a vertical line down to it, and an outline
    /// pointing to 0.5 units forward, which shows Direction in the editor.
    /// </summary>
    void OnDrawGizmos() {
        Gizmos.DrawIcon(transform.position + Vector3.up * 0.5f, "Camping.png");
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position + Vector3.up * 0.5f, transform.position);
        Gizmos.DrawLine(transform.position + transform.right * 0.25f + transform.forward * -0.5f, transform.position + transform.right * 0.25f);
        Gizmos.DrawLine(transform.position + transform.right * -0.25f + transform.forward * -0.5f, transform.position + transform.right * -0.25f);
        Gizmos.DrawLine(transform.position + transform.right * 0.25f + transform.forward * -0.5f, transform.position + transform.right * -0.25f + transform.forward * -0.5f);
        Gizmos.DrawLine(transform.position + transform.right * 0.25f, transform.position + transform.right * 0.5f);
        Gizmos.DrawLine(transform.position + transform.right * -0.25f, transform.position + transform.right * -0.5f);
        Gizmos.DrawLine(transform.position + transform.right * 0.5f, transform.position + transform.forward * 0.5f);
        Gizmos.DrawLine(transform.position + transform.right * -0.5f, transform.position + transform.forward * 0.5f);
    }
}
