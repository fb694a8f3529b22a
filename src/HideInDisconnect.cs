/*
 * Polls the shared GlobalShaderValueControl each frame, fetching it again while it is null, and
 * deactivates its own GameObject once the global disconnect flag is set. An inactive object stops
 * receiving Update, so it stays hidden.
 */
using UnityEngine;

public class HideInDisconnect : MonoBehaviour {
    private GlobalShaderValueControl gsvc;

	// Use this for initialization
	void Start () {
    }

    private void Awake()
    {
        gsvc = GlobalShaderValueControl.Instance;
    }

    // Update is called once per frame
    void Update () {
        if (gsvc != null)
        {
            if (gsvc.GlobalIsDisconnect)
            {                
                gameObject.SetActive(false);
            }
        }
        else
        {
            gsvc = GlobalShaderValueControl.Instance;
        }
	}
}
