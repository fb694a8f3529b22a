// What a cyberspace level (piCyberSpace1_E/F, piPiramidTease, piCyberCredits) holds besides a level's parts, for the
// level builder to call on those scenes after the player is in place: what the ASCII filter looks up (depth of field, a
// replay recorder, the local ambient), the block eraser, the credits' model, in a development build the text screen's
// recorder with its player (F1 plays the recording back), and the objects the cyber timelines' scene fields name, made
// in front of the player, one per field name, before the level builder fills the other fields (the variants share a
// scene; a "...Trigger" one is a trigger volume there); ServerContent gets a block of destructible server blocks.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Utilities.Replays;

public static partial class Scenes
{
    public static void BuildCyberScene(string name)
    {
        GameObject player = GameObject.FindWithTag("Player");
        Vector3 front = (player != null ? player.transform.position : Vector3.zero) + new Vector3(0f, 0.8f, 4f);
        if (Object.FindObjectOfType<DepthOfField>() == null) new GameObject("DepthOfField").AddComponent<DepthOfField>();
        if (Object.FindObjectOfType<ReplayRecorder>() == null)
        {
            var replayCamera = new GameObject("ReplayCamera");
            replayCamera.AddComponent<Camera>();
            replayCamera.AddComponent<ReplayRecorder>();
        }
        new GameObject("LocalAmbient").AddComponent<SetLocalAmbient>();
        if (Debug.isDebugBuild)
        {
            var recorder = new GameObject("TextRecorder");
            recorder.AddComponent<TextPlayer>().enabled = false; // until F1: it reads the recording when it starts
            recorder.AddComponent<TextRecorder>();
        }
        var eraser = new GameObject("Eraser").AddComponent<piCyberSpaceEraser>();
        eraser.mask = ~0;
        eraser.particlesPrefab = new GameObject("EraseParticles");
        eraser.particlesPrefab.SetActive(false);
        eraser.animateHoverMaterial = new Material(Shader.Find("Standard"));

        var flows = GameObject.FindWithTag("FlowControl");
        if (flows == null) return;
        Resources.RegisterPrefab("CreditsModel", () => GameObject.CreatePrimitive(PrimitiveType.Capsule)); // blank art
        foreach (piCyberCreditsFlowControl credits in flows.GetComponentsInChildren<piCyberCreditsFlowControl>(true))
            credits.models = new List<GameObject> { Resources.Load<GameObject>("CreditsModel") }; // the models the credits turn
        var made = new Dictionary<string, GameObject>();
        foreach (LevelTimeline timeline in flows.GetComponentsInChildren<LevelTimeline>(true))
            foreach (FieldInfo f in timeline.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                if (f.GetValue(timeline) as Object != null || (f.FieldType != typeof(GameObject) && f.FieldType != typeof(Transform))) continue;
                if (!made.TryGetValue(f.Name, out GameObject go))
                {
                    made[f.Name] = go = new GameObject(f.Name);
                    go.transform.position = front;
                    if (f.Name == "ServerContent") BuildServer(go.transform);
                    if (f.Name.EndsWith("Trigger")) go.AddComponent<BoxCollider>().isTrigger = true; // met where the auto-walk stops
                    if (f.Name.EndsWith("Light")) go.AddComponent<AudioSource>(); // the light's hum, which the timeline plays
                }
                f.SetValue(timeline, f.FieldType == typeof(Transform) ? (object)go.transform : go);
            }
    }

    // A 12 by 4 by 4 block of server cubes, one unit apart, nearer than the server's position (where LookAt sits) and
    // below it, where the eraser's ray (from the player's feet along the view locked on LookAt) meets it: each erased
    // cube lets the ray on to the one behind.
    static void BuildServer(Transform server)
    {
        for (int column = 0; column < 12; column++)
            for (int row = 0; row < 4; row++)
            for (int depth = 0; depth < 4; depth++)
            {
                var block = GameObject.CreatePrimitive(PrimitiveType.Cube);
                block.name = "ServerBlock";
                block.transform.SetParent(server, false);
                block.transform.localPosition = new Vector3(column - 6, row - 3, depth - 3f);
                block.AddComponent<piCyberSpaceDestructibleBlock>();
            }
    }
}
