using UnityEngine;

public class CrossLevelData : MonoBehaviour {
    /// <summary>
    /// Renaming this serialized field would lose values already saved in scenes.
    /// </summary>
    public string PrevoiusLevel = "";
    public bool ExitedFromIntro;

	// Use this for initialization
	void Start () {

        
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
