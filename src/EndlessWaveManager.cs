/*
 * Drives wave progression in endless play by watching the live AI controller count and adjusting
 * the spawner on the same object. Each frame, a drop in the count is read as kills and added to
 * the wave and lifetime totals; in standard endless the running total is also shown on screen.
 * Once a wave's kill target is met, the wave advances, the spawner's enemy cap is recomputed, and
 * from wave 3 on its templates get harder. Modes other than standard start with a larger cap and
 * show no kill text.
 */
using UnityEngine;

public class EndlessWaveManager : MonoBehaviour
{
    private PejAiSpawner spawner;
    public int CurrentWave = 1;
    public int StartingWaveOffset = 0;


    private bool isNotStandardEndless = false;

    private string[] flavors;


    private int EnemiesLastFrame = 0;
    private int EnemiesKilledThisWave = 0;
    private int TotalKilled = 0;
    private bool introDisplayed = false;

    private void Start()
    {
        EndlessControl cont = FindObjectOfType<EndlessControl>();
        //if we're not in the standard endless mode, extend
        if (cont != null && cont.CurrentMode != EndlessControl.EndlessMode.Standard)
        {
            // Non-standard modes get two extra enemies on the cap in every wave, for example 4
            // instead of 2 on wave 1.
            StartingWaveOffset += 2;
            isNotStandardEndless = true;
        }



        spawner = gameObject.GetComponent<PejAiSpawner>();
        spawner.MaxEnemiesOnScene = CurrentWave + StartingWaveOffset + 1;


        flavors = "EndlessWaveManager.flavors.01.NEXT_WAVE__MORE_WILL_COME__IT".ListT().ToArray();
    }

    public void Update()
    {

        //detect number of killed enemies
        int enemiesNow = BriraroAiManager.CURRENT.controllers.Count;

        if (enemiesNow < EnemiesLastFrame) //change on current count
        {
            int deltaKills = (EnemiesLastFrame) - enemiesNow;

            EnemiesKilledThisWave += EnemiesLastFrame - enemiesNow;

            string s = "EndlessWaveManager.02.".T();

            for (int i = 0; i < deltaKills; i++)
            {
                TotalKilled++;
                s = "" + TotalKilled;
                if (!isNotStandardEndless)
                    TextManager.DisplayQuick(s.Split('|'), false, 0.3f);

            }

            // The wave target is (wave + 1) squared: 4 kills on wave 1 and 9 on wave 2. Surplus
            // kills are dropped when the counter resets.
            float enemiesColeanToComplete = (CurrentWave + 1) * (CurrentWave + 1); 

            if (EnemiesKilledThisWave >= enemiesColeanToComplete)
            {
                EnemiesKilledThisWave = 0;

                if (CurrentWave != 0 && !isNotStandardEndless)
                {
                    s = TotalKilled + "|" + flavors[UnityEngine.Random.Range(0, flavors.Length)];

                    TextManager.DisplayQuick(s.Split('|'), false, 0.3f);
                }

                CurrentWave++;

                //from wave 3 on, every new wave makes the spawned enemies harder

                if (CurrentWave >= 3)
                    spawner.MakeAllTemplatesHarder();

                // The cap after advancing has no +1, so standard endless stays at 2 on wave 2 and
                // reaches 3 on wave 3.
                spawner.MaxEnemiesOnScene = CurrentWave + StartingWaveOffset;
            }

        }
        EnemiesLastFrame = BriraroAiManager.CURRENT.controllers.Count;



    }
}
