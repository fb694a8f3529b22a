using UnityEngine;

public class AddTextOverlay : MonoBehaviour {

	// Use this for initialization
	void Start () {
        
        // Only one overlay is created per scene, and it is found by name, so the renamed clone
        // counts as that one.
        if (GameObject.Find("_TextOverlay") == null)
        {
            GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Control/_TextOverlay") as GameObject);
            // Drops the "(Clone)" suffix so the Find above matches this instance.
            go.name = "_TextOverlay";
        }
	}
	
	// Update is called once per frame
	void Update () {
      
	}
}
