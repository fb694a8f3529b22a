/*
 * Keeps the LineRenderer enabled only when MainDebug.active is set; otherwise it is destroyed.
 */
using UnityEngine;

public class LineRendererOnlyInDebug : MonoBehaviour {
	void Start () {
				LineRenderer r = gameObject.GetComponent<LineRenderer> ();
				if (MainDebug.active && r != null)
						r.enabled = true;
				else Destroy (r);
				Destroy (this);
		}
}
