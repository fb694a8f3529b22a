/*
 * Machine gun that fires in series. Each shot lowers the remaining count. After seriesLength shots
 * a longer pause follows and the count refills. Bullets go through the inherited deferred spawn.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class MachineGunPejAiWeapon : GunPejAiWeapon
{
    public float longAttackDelay = 1.5f;
    public int seriesLength = 5;
    private int _currentSeries = 0;

    private void Awake()
    {
            


        PejAiPosition = new Vector3(-0.091f, 0.426f, -0.025f);
        VirtualPosition = new Vector3(0f, 0.1459759f, -0.4270722f);

        Initialize();
    }



    void Start()
    {
        // Filling the series here makes the first burst run its full length.
        _currentAttackDelay = attackDelay;
        _currentSeries = seriesLength;
    }

    public override void Attack(Vector3 target)
    {
        if (IsAttackReady())
        {
            ShootHappened = true;
            if (shootSfxPrefab != null)
            {
                AudioManager.Instance.PlaySound(shootSfxPrefab, transform.position);
            }

            SpawnBullet(target);
            _currentSeries--;

            // With seriesLength 5, shots one to four use the normal delay. The fifth uses the long
            // delay and resets the count to 5.
            if (_currentSeries > 0)
            {
                ResetAttackDelay();
            }
            else
            {
                ResetAttackDelayLong();
                _currentSeries = seriesLength;
            }

            BriraroAiManager.CURRENT.AlertInRadius(transform.position, 5f);
        }
    }

    private void ResetAttackDelayLong()
    {
        // The long pause gets up to a tenth of attackDelay of random extra time, e.g. 1.5 plus 0
        // to 0.05 when attackDelay is 0.5.
        _currentAttackDelay = longAttackDelay + UnityEngine.Random.Range(0f, attackDelay / 10f);
    }

    public override bool IsInMiddleOfSeries()
    {
        // A full count means the burst has not started. Zero does not persist after Attack, which
        // refills the count at once.
        return _currentSeries != seriesLength && _currentSeries != 0;
    }

}
