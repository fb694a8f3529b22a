using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Every fireDelay seconds, takes a pooled copy of cubePrefab, places it on a random child of this
/// object, tags it as an enemy bullet and starts it moving with a random journey time.
/// </summary>
public class cubeClusterManipulator : MonoBehaviour
{
    public float fireDelay = 2f;

    public GameObject cubePrefab;

    private float amountOfCubes = 5f;

    private float lastShotTime;

    private List<GameObject> listOfCubes = new List<GameObject>();

    private void Awake()
    {
        this.lastShotTime = Time.time;
    }

    private void Start()
    {
        foreach (object obj in base.transform)
        {
            Transform transform = (Transform)obj;
            this.listOfCubes.Add(transform.gameObject);
        }
    }

    private void Update()
    {
        // lastShotTime is set in Awake, so the first throw comes fireDelay seconds after load.
        if (Time.time - this.lastShotTime > this.fireDelay)
        {
            this.lastShotTime = Time.time;
            GameObject gameObject = this.pickRandomCube();
            GameObject @object = PoolerScript.Instance.GetObject(this.cubePrefab);
            if (@object != null && gameObject != null)
            {
                @object.name = "copyBox";
                @object.tag = "EnemyBullet";
                Debug.Log("Throwing box");
                @object.transform.position = gameObject.transform.position;
                @object.transform.rotation = gameObject.transform.rotation;
                // The integer Range(2, 7) gives a whole number from 2 to 6.
                @object.GetComponent<moveObject>().timeDuringJourney = (float)UnityEngine.Random.Range(2, 7);
                @object.SetActive(true);
            }
        }
    }

    private void FixedUpdate() {}

    private GameObject pickRandomCube()
    {
        // The integer Range excludes its upper bound, so with 5 children indices 1 to 4 are picked
        // and child 0 never is.
        return this.listOfCubes[UnityEngine.Random.Range(1, this.listOfCubes.Count)];
    }
}
