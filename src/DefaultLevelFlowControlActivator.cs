using System.Linq;
using UnityEngine;

public class DefaultLevelFlowControlActivator : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        // Inactive children are searched too. A missing LevelFlowControls object throws, while a
        // missing child is just skipped.
        var item = GameObject.Find("LevelFlowControls").GetComponentsInChildren<Transform>(true).FirstOrDefault(x => x.gameObject.name == "LevelFlowControl");
        if (item != null)
        {
            item.gameObject.SetActive(true);
        }
	}
	
	// Update is called once per frame
	void Update () {

    }
}
