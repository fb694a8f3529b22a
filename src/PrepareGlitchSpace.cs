using UnityEngine;


public class PrepareGlitchSpace : MonoBehaviour
{


    public
	Transform Target;

    // Use this for initialization
    void Start()
    {
		// Each child mesh gets its own ClientBlock aimed at the same Target.
		foreach (var r in GetComponentsInChildren<MeshRenderer>())
		{
			r.gameObject.AddComponent<ClientBlock>().Target = Target;
		}
    }

    // Update is called once per frame
    void Update()
    {
    }
}
