/*
 * Places one enemy at this object's position and rotation, either immediately at Start or later
 * through the manager's spawn queue, and then removes itself. Spawn only queues the factory and
 * adds one to the level's enemy count for achievements. The manager later calls SpawnForReal,
 * which creates Prefab, warps its NavMeshAgent, applies an optional initer, and notifies OnSpawn
 * and any ISpawnListener. It then attaches gun pickups to named bones, adds glasses when prototype
 * vision is on, and finally destroys the factory object.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class BriraroAiFactory : MonoBehaviour
{
    [Serializable]
    public class AttachmentInfo
    {
        public string Bone;
        public GameObject Item;
        public float TimeToDetach = 0f;
        public Vector3 PositionOffset = Vector3.zero;
        public Vector3 RotationOffset = Vector3.zero;
    }

    public List<AttachmentInfo> Attachments = new List<AttachmentInfo>();

    public GameObject Prefab;
    public GameObject SpawnedGameObject;
    public GameObject Initer;
    public GameObject Script;
    public GameObject SpawnListener;

    public SculptureDisappearEffect Sculpture;

    public bool SpawnImmediately = true;

    public Action<GameObject> OnSpawn;


    void Start()
    {
        // The marker renderer is hidden during play; this needs a Renderer on the factory object,
        // or the line throws.
        gameObject.GetComponent<Renderer>().enabled = false;

        if (SpawnImmediately)
        {
            SpawnForReal();
        }
    }


    public void Spawn()
    {
        // Spawn does not create the enemy. The manager's Update takes queued factories one at a
        // time, spaced by delayBetweenSpawns, and calls SpawnForReal on each.
        BriraroAiManager.CURRENT.AddFactoryToSpawnQueue(this);

        if (AchievementManager.Instance != null)
        {
            AchievementManager.Instance.LevelData.EnemiesOnLevel++;
        }
    }


    public void SpawnForReal()
    {
        if (Prefab != null)
        {

            if (Sculpture != null)
            {
                Sculpture.Play();
            }


            SpawnedGameObject = Instantiate(Prefab, transform.position, transform.rotation);
            // Warp moves the agent to the factory position on the navmesh, instead of leaving it
            // wherever the agent first settled.
            SpawnedGameObject.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(transform.position);
            BriraroAiController controller = SpawnedGameObject.GetComponent<BriraroAiController>();

            // BodyRotation is set from the spawned yaw before the initer runs. Afterwards the
            // factory rotation is applied to the transform again.
            controller.BodyRotation = controller.transform.eulerAngles.y;

            if (Initer != null)
                Initer.GetComponent<BriraroAiIniter>().Apply(controller);

            controller.transform.rotation = transform.rotation;

            if (OnSpawn != null)
            {
                OnSpawn(SpawnedGameObject);
            }

            if (SpawnListener != null)
            {
                var listener = SpawnListener.gameObject.GetComponent(typeof(ISpawnListener)) as ISpawnListener;

                if (listener != null)
                {
                    listener.OnEnemySpawned(SpawnedGameObject);
                }
            }
        }

        for (int i = 0; i < Attachments.Count; i++)
        {
            AttachmentInfo attachment = Attachments[i];

            // An entry is used only when it has a bone name and an item carrying a GunPickup.
            // Other entries, and bones that are not found, are skipped without error.
            if (attachment != null && attachment.Bone != null && attachment.Item != null && attachment.Item.GetComponent<GunPickup>() != null)
            {
                GameObject attachTarget = SpawnedGameObject.GetFirstChildByNameRecursive(attachment.Bone);

                if (attachTarget != null)
                {
                    GameObject item = Instantiate(attachment.Item);
                    item.GetComponent<GunPickup>().AttachToEnemy(attachTarget.transform, attachTarget.transform.position, attachTarget.transform.rotation, attachment.TimeToDetach, false);
                    // These offsets are set after AttachToEnemy, as local values, so they are
                    // measured from whatever parent the item has at that point.
                    item.transform.localPosition = attachment.PositionOffset;
                    item.transform.localRotation = Quaternion.Euler(attachment.RotationOffset);
                }
            }
        }

        //Not really spot for this, works for tutorial pejai factory 03, changed as kind a hot fix for prototype vision modifier
        if (GameplayModifiers.CURRENT.PrototypeVision)
        {
            // With prototype vision on, every spawn gets a glasses pickup on its "Head" child at a
            // fixed offset with a 270 degree roll. ResetLocalPosition is then cleared on it.
            GunPickup gp = Instantiate(BriraroAiManager.CURRENT.GlassesPrefab).GetComponent<GunPickup>();
            gp.AttachToEnemy(SpawnedGameObject.GetFirstChildByNameRecursive("Head").transform, new Vector3(-0.08f, 0.034f, 0.095f), Quaternion.Euler(0f, 0f, 270f), 0f, true);
            gp.ResetLocalPosition = false;
        }

        // Because the factory destroys itself here, each factory object spawns at most once.
        Destroy(gameObject);
    }
}
