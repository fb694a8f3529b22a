using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Breaks this object's child floors one at a time, every explosionsDelay seconds, in child order,
/// and stops once none are left.
/// </summary>
public class explodeFloors : MonoBehaviour
{
    public float explosionsDelay = 6f;

    private float lastExplosion;

    private List<GameObject> listOfFloors = new List<GameObject>();

    private bool noMoreFloors;
    private int indexOfFloors = 0;
    private void Awake()
    {
        // Set in Awake, so the first floor breaks explosionsDelay seconds after load.
        this.lastExplosion = Time.time;
    }

    private void Start()
    {
        foreach (object obj in base.transform)
        {
            Transform transform = (Transform)obj;
            this.listOfFloors.Add(transform.gameObject);
        }
    }

    private void Update()
    {
        if (Time.time - this.lastExplosion > this.explosionsDelay && !this.noMoreFloors)
        {
            this.lastExplosion = Time.time;
            GameObject gameObject = this.pickRandomCube();
            BreakGlass breakGlass = 
gameObject.GetComponent<BreakGlass>();
            // Checked after the pick, so the tick that removes the last floor both breaks it and
            // sets noMoreFloors.
            if (this.listOfFloors.Count == 0)
            {
                this.noMoreFloors = true;
            }
            if (gameObject != null && breakGlass != null)
            {
                breakGlass.Break();
            }
        }
    }

    private GameObject pickRandomCube()
    {
        if (this.listOfFloors.Count > 0)
        {
            // indexOfFloors stays 0, so each pick takes and removes the first remaining child,
            // which gives child order.
            GameObject @object = this.listOfFloors[this.indexOfFloors];
            this.listOfFloors.Remove(@object);
            return @object;
        }
        Debug.Log("0 capacity");
        return null;
    }
}
