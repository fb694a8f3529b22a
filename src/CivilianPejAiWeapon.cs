/*
 * Civilian weapon variant that adds nothing to PejAiWeapon's behaviour.
 */
using UnityEngine;

public class CivilianPejAiWeapon : PejAiWeapon
{
    
}
