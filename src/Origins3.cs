/*
 * Awake searches every descendant of LevelFlowControls, including inactive ones, and activates the
 * first one named LevelFlowControlOrigins_3 if it finds one.
 */
using System.Linq;
using UnityEngine;

public class Origins3 : HackerControlBase
{
    void Awake()
    {
        var level = GameObject.Find("LevelFlowControls").GetComponentsInChildren<Transform>(true).FirstOrDefault(x => x.name == "LevelFlowControlOrigins_3");
        level?.gameObject.SetActive(true);
    }

    void Update()
    {

    }
}
