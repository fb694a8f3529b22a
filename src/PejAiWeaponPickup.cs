using UnityEngine;

// Marks a melee-weapon pickup that enemies may pick up.
public class PejAiWeaponPickup : MonoBehaviour
{
}
