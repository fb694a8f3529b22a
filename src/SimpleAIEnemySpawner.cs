/*
 * Keeps the number of Enemy-tagged objects at DesiredEnemyCount by spawning from its child
 * transforms, and resets the shared kill counter when it starts. Each frame with too few enemies,
 * it picks one random spawn point and instantiates there only if the point lies more than 8 units
 * from the player. At most one enemy appears per frame, and a rejected point is simply retried
 * next frame.
 */
using System;
using UnityEngine;

public class SimpleAIEnemySpawner : MonoBehaviour
{

    public GameObject enemyPrefab;
    public int DesiredEnemyCount = 3;


    void Start()
    {
        SimpleAIEnemy.TOTALKILLS = 0;
    }

    void Update()
    {
        if (transform.childCount > 0 && GameObject.FindGameObjectsWithTag("Enemy").Length < DesiredEnemyCount)
        {
            Vector3 randomSpawnPosition = GetRandomSpawnPoint().position;

            GameObject player = GameObject.FindWithTag("Player");
            if ((randomSpawnPosition - player.transform.position).magnitude > 8f)
            {
                Instantiate(enemyPrefab, randomSpawnPosition, Quaternion.identity);
            }
        }
    }

    public Transform GetRandomSpawnPoint()
    {
        return transform.GetChild(UnityEngine.Random.Range(0, transform.childCount));
    }

    public Transform GetNearestSpawnPoint(Vector3 p)
    {
        // Returns the spawner itself when no child is closer than 1999 units.
        float smallestMag = 1999;
        float dist;
        Transform nearest = transform;

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            dist = (child.position - p).magnitude;

            if (dist < smallestMag)
            {
                smallestMag = dist;
                nearest = child;
            }
        }
        return nearest;
    }
}
