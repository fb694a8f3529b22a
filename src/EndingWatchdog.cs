/*
 * Cancels a queued notification if the player moves after a grace period. StartWatching queues
 * Notification to show after TimeOut and sets a 120-frame grace. Update counts frames down and,
 * once a handle exists, the grace has run out and the last frame's movement exceeds 0.01, cancels
 * the queued call and disables the component.
 */
using System;
using UnityEngine;

public class EndingWatchdog : MonoBehaviour
{
    public Transform Target;

    public string Notification = "";

    public Transform LookTarget;

    public float TimeOut = 10f;

    private Guid actionHandle = Guid.Empty;

    private int delayCounter = 5;

    void Start()
    {
        
    }

    void Update()
    {
        delayCounter--;
        if (actionHandle != Guid.Empty && PlayerActions.CURRENT.GetComponent<PlayerController>().LastFrameMovement.magnitude > 0.01f && delayCounter < 0)
        {
            
            Assets.Scripts.Utilities.DelayedInvokeMarshal.Instance.Cancel(actionHandle);
            enabled = false;
        }
    }

    

    public void StartWatching()
    {
        delayCounter = 120;
        actionHandle = Assets.Scripts.Utilities.DelayedInvokeMarshal.Instance.Enqueue(() =>
        {
            // An empty Notification makes the queued call show nothing.
            if (Notification != "")
            {
                TextManager.DisplayQuick(Notification, 1f);
            }
        }, TimeOut, true);
    }
}
