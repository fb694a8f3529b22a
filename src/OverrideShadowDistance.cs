using UnityEngine;

public class OverrideShadowDistance : MonoBehaviour
{	
	public float newShadowDistance;
	// Start is called before the first frame update
	void Start()
	{
		QualitySettings.shadowDistance = newShadowDistance; 		
	}

	// Update is called once per frame
	void Update()
	{
		
	}
}
