using UnityEngine;

/// <summary>
/// Shows a running kill total, adding one per frame in which the enemy count dropped.
/// </summary>
public class EnemyCountUpper : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    private int EnemiesLastFrame = 0;
    int count = 0;
    // Update is called once per frame
    void Update()
    {

        //detect number of killed enemies
        int enemiesNow = BriraroAiManager.CURRENT.controllers.Count;

        if (enemiesNow < EnemiesLastFrame)//change on current count
        {
            // Adds only one, even when several enemies disappear in the same frame.
            count++;
            TextManager.DisplayQuick(count + "", 0.4f);

        }
        EnemiesLastFrame = enemiesNow;


    }
}
