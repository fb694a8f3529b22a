using UnityEngine;

public class DisableLightIfLowQuality : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{
		// Reads the name of the active quality level. The match is exact and case-sensitive.
		var currentQuality = QualitySettings.names.GetValue(QualitySettings.GetQualityLevel()).ToString();
        if (currentQuality == "Low")
        {
        }
    }

    // Update is called once per frame
    void Update()
	{
		
	}
}
