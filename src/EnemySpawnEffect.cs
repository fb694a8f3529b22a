/*
 * Starts spawn effects on an enemy's body parts and counts how many are still running. After Delay
 * in scaled time, it walks the body-part graph from the head and adds an EnemyBodyPartSpawnEffect
 * to each reachable part, and each effect decrements SpawnEffectsCount when it ends. SkipEffect
 * instead enables every part's wrapper and resets its material at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawnEffect : MonoBehaviour {

    public float Delay = 0.25f;
    private BodyMeshCutter bodyMeshCutter;

    public bool SkipEffect;
    private bool spawn;
    public int SpawnEffectsCount;

    // Use this for initialization
    private void Start() {
        bodyMeshCutter = gameObject.GetComponent<BodyMeshCutter>();
        if (SkipEffect) {
            for (int i = 0; i < bodyMeshCutter.GetBodyPartMeshCutters().Count; i++) {
                RendererWrapper m = bodyMeshCutter.GetBodyPartMeshCutters()[i].GetComponent<RendererWrapper>();
                m.enabled = true;
                m.material.Reset();
            }
            return;
        }
        spawn = true;
    }

    // Update is called once per frame
    private void Update() {
        if (spawn) {
            Delay -= Time.deltaTime;
            if (Delay <= 0) {
                // Parts that cannot be reached from the head through ConnectedBodyParts get no
                // effect.
                SetupSpawnEffect(BodyMeshCutter.BodyPart.Head, 0, new List<BodyMeshCutter.BodyPart>());
                spawn = false;
            }
        }
    }

    public void SetupSpawnEffect(BodyMeshCutter.BodyPart bodyPartId, float timeOffset, List<BodyMeshCutter.BodyPart> bodyParts, bool reversed = false) {
        var bodyPart = bodyMeshCutter.GetBodyPart(bodyPartId);
        if (bodyPart == null) {
            return;
        }
        EnemyBodyPartSpawnEffect eB = bodyPart.gameObject.AddComponent<EnemyBodyPartSpawnEffect>();
        eB.Parent = this;
        SpawnEffectsCount++;
        eB.TimeOffset = timeOffset;
        eB.reversed = reversed;
        // The visited list is shared across the recursion and filled before recursing, so cycles
        // terminate and each part gets one effect, all with the same timeOffset.
        bodyParts.Add(bodyPartId);
        for (var i = 0; i < bodyPart.ConnectedBodyParts.Count; i++) {
            BodyMeshCutter.BodyPart connectedBpId = bodyPart.ConnectedBodyParts[i];
            if (!bodyParts.Contains(connectedBpId)) {
                SetupSpawnEffect(connectedBpId, timeOffset, bodyParts, reversed);
            }
        }
    }

    /// <summary>
    /// This variant covers every child renderer, whether or not it belongs to a body part.
    /// </summary>
    public void SetupSpawnEffect(bool reversed = false) {
        Renderer[] childRenderers = gameObject.GetComponentsInChildren<Renderer>();
        foreach (var r in childRenderers) {
            EnemyBodyPartSpawnEffect eB = r.gameObject.AddComponent<EnemyBodyPartSpawnEffect>();
            eB.Parent = this;
            SpawnEffectsCount++;
            eB.TimeOffset = 0f;
            eB.reversed = reversed;
        }
    }
} 
