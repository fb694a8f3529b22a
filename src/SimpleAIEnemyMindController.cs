/*
 * Applies a scripted set of changes to one enemy after a delay. Start finds the SimpleAIEnemy and
 * SimpleAIAnimationController under the enemy object, and Update counts delay down. Once delay
 * drops below zero, every enabled option is applied in a single frame, then the component disables
 * itself. Each option takes effect only if its flag is set, except navPoint, which applies
 * whenever it is assigned.
 */
using UnityEngine;

public class SimpleAIEnemyMindController : MonoBehaviour
{
    public GameObject enemy;
    private SimpleAIEnemy mind;
    private SimpleAIAnimationController body;

    public float delay;
    public float WalkSpeedOverride = -10f;

    public Transform navPoint;
    public bool setActionFocus = false;
    public Transform desiredActionFocus;
    public bool setAlertState = false;
    public SimpleAIAlertLevel desiredAlertLevel;
    public bool setInstantAim = false;
    public bool setWeaponAttackDelay = false;
    public float weaponAttackDelay;
    public bool setWalkSpeedOverride = false;
    public bool setLookAtThing = false;
    public Transform lookAtThing;
    public float lookAtThingDuration = 1f;

    // Use this for initialization
    void Start()
    {
        mind = enemy.GetComponentInChildren<SimpleAIEnemy>();
        body = enemy.GetComponentInChildren<SimpleAIAnimationController>();
    }

    // Update is called once per frame
    void Update()
    {
        delay -= Time.deltaTime;
        if (delay < 0f)
        {
            if (navPoint != null)
            {
                // Assigning the navpoint directly leaves isNavPointDefault unchanged, so a gunman
                // that loses sight keeps walking to it until it picks a navpoint itself.
                mind.currentNavPoint = navPoint;
            }

            if (setActionFocus)
            {
                mind.SetActionFocus(desiredActionFocus);
            }

            if (setAlertState)
            {
                mind.AlertLevel = desiredAlertLevel;
            }

            if (setInstantAim)
            {
                mind.AimAtActionFocusInstantly();
            }

            if (setWeaponAttackDelay)
            {
                mind.SetWeaponAttackDelay(weaponAttackDelay);
            }

            if (setWalkSpeedOverride)
            {
                mind.WalkSpeedOverride = WalkSpeedOverride;
            }

            if (setLookAtThing)
            {
                body.LookAtThing(lookAtThing, lookAtThingDuration);
            }

            // Disabling the component ensures every change is applied only once.
            this.enabled = false;
        }
    }
}
