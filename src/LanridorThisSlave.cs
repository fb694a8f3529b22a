/*
 * Sets id from the hash of the object's name, so equal names give equal ids.
 */
using UnityEngine;

public class LanridorThisSlave : MonoBehaviour
{
    public int id;
    public bool inited;

    public int GenerateId()
    {
        inited = true;

        id = transform.name.GetHashCode();

        return id;
    }
}
