/*
 * Keeps a static list of living enemies: each SimpleAIEnemy adds itself on Start and removes
 * itself in Kill. GetEnemiesInDistance returns those strictly closer than the given distance. The
 * list is recreated in Awake, so registration needs the manager to have woken first.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleAIEnemyManager : MonoBehaviour
{
    static List<SimpleAIEnemy> enemies;

    void Awake()
    {
        enemies = new List<SimpleAIEnemy>();
    }

    void Start()
    {

    }

    public static List<SimpleAIEnemy> GetEnemiesInDistance(Vector3 position, float distance)
    {
        List<SimpleAIEnemy> lst = new List<SimpleAIEnemy>();
        for (int i = 0; i < enemies.Count; i++)
        {
            if ((enemies[i].transform.position - position).magnitude < distance)
            {
                lst.Add(enemies[i]);
            }
        }

        return lst;
    }

    public static void RegisterEnemySpawn(SimpleAIEnemy enemy)
    {
        enemies.Add(enemy);
    }

    public static void RegisterEnemyDeath(SimpleAIEnemy enemy)
    {
        enemies.Remove(enemy);
    }

    void Update()
    {


        for (int i = 0; i < enemies.Count; i++)
        {
            DebugText.WriteLine("enemy: " + enemies[i].BehaviourType);
        }
    }
}
