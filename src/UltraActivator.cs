/*
 * In Awake, finds LevelFlowControls and, among its children including inactive ones, deactivates
 * the first named LevelFlowControl and activates the first named LevelFlowControlUltra.
 */
using UnityEngine;
using System.Linq;
using Object = UnityEngine.Object;

public class UltraActivator : MonoBehaviour
{

    void Awake()
    {
        var parent = GameObject.Find("LevelFlowControls");
        // Passing true includes inactive children, since the object to activate may be inactive.
        var children = parent.GetComponentsInChildren<Transform>(true);

        var deactivedOther = children.FirstOrDefault(x => x.gameObject.name == "LevelFlowControl");
        if(deactivedOther != null)
        {
            deactivedOther.gameObject.SetActive(false);
        }

        var activateUltra = children.FirstOrDefault(x => x.gameObject.name == "LevelFlowControlUltra");
        if (activateUltra != null)
        {
            activateUltra.gameObject.SetActive(true);
        }
    }
	
    // Update is called once per frame
    void Update () {
	
    }
}
