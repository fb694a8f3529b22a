// The parts a level's art scene would hold and no timeline names, each in the story level it fits (BuildSceneParts):
// the tutorial's trigger in the tutorial level; the gun to grab in the dark alley (the throw hint once it is empty, an
// ambush once it is taken) and its way out; a pane the player breaks by walking into it at the break-in; the words, the
// overlay (with the overlay queue it loads), the music and a hand grenade on the way into the bar; in the corridor a
// teleport, a door that opens and an ambush. Each trigger is a box the player walks into, a few metres ahead.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static void BuildSceneParts(string scene)
    {
        switch (scene)
        {
            case "BeltatixAddictIntro_P":
                var hint = Zone<TutorialTrigger>(new Vector3(0f, 0f, 4f));
                hint.Message = "TUTORIAL_MOUSE";
                hint.OptionalTimeOut = 3f;
                break;
            case "BeltatixDarkAlley_P":
                new GameObject("PistolTutorial").AddComponent<PistolTutorialScript>();
                Zone<PistolGrabTrigger>(new Vector3(0f, 0f, 3f)).enemiesToActivate = new List<GameObject> { EnemyGroup("Ambush", new Vector3(0f, -1.6f, 14f)) };
                BuildPickup("PistolGun", new Vector3(0f, -0.1f, 3f)).GetComponent<Rigidbody>().isKinematic = true; // on a shelf at the eyes, in reach
                Zone<LevelEnderTrigger>(new Vector3(0f, 0f, 12f)); // the way out of the setup
                break;
            case "Beltatix_oldboy_break_in_P":
                Zone<BreakGlassTrigger>(new Vector3(3f, 0f, 4f)).GlassToBreak = BuildGlass(new Vector3(3f, 0.8f, 5f), new Vector3(2f, 2f, 0.05f)).gameObject;
                break;
            case "BeltatixDesperadosBar_P":
                Zone<SimpleTextTrigger>(new Vector3(0f, 0f, 2f)).Text = "DESPERADOS|BAR";
                Zone<TextTrigger>(new Vector3(0f, 0f, 4f)).words = new[] { new OverlayWord("BAR", 1f) };
                new GameObject("TextCamera").AddComponent<Camera>();
                var overlays = new GameObject("OverlayQueue");
                overlays.AddComponent<GUIText>();
                overlays.AddComponent<MoviePlayer>();
                overlays.AddComponent<AudioSource>();
                overlays.AddComponent<OverlayQueue>();
                Zone<OverlayTrigger>(new Vector3(0f, 0f, 6f)).objects = new[] { new OverlayObject().SetText("DESPERADOS").SetDuration(2f) };
                Zone<AudioTrigger>(new Vector3(0f, 0f, 3f)).Audio = AudioManager.AudioClips["Sounds/Source/R_Glitch_0"];
                var music = new GameObject("BarMusic").AddComponent<AudioSource>();
                music.clip = AudioManager.AudioClips["Music/psyPawlowaAudio3"]; // playing silent until the player walks in
                music.loop = true;
                music.volume = 0f;
                music.Play();
                var fade = Zone<AudioOnSceneVolumeTrigger>(new Vector3(0f, 0f, 5f));
                fade.aTFByName = "BarMusic";
                fade.volMax = 1f;
                Resources.RegisterPrefab("Prefabs/Weapons/HandGrenadePickup", () => Pickup("HandGrenade"));
                BuildPickup("HandGrenade", new Vector3(0f, -0.5f, 1.2f)).GetComponent<Rigidbody>().isKinematic = true; // on the bar (1.1 m high), in reach below the line of fire
                break;
            case "Beltatix_oldboy_corridor_P":
                var teleport = Zone<TeleportTrigger>(new Vector3(0f, 0f, 3f));
                teleport.Target = new GameObject("CorridorEnd").transform;
                teleport.Target.position = new Vector3(0f, 0f, 20f);
                teleport.Notification = "CORRIDOR";
                GameObject door = GameObject.CreatePrimitive(PrimitiveType.Cube);
                door.name = "Door";
                door.transform.position = new Vector3(0f, 0f, 26f);
                door.transform.localScale = new Vector3(8f, 4f, 0.2f);
                Zone<SwitchActivityTrigger>(new Vector3(0f, 0f, 23f)).ObjectToChange = door;
                Zone<acrivateOnTrigger>(new Vector3(0f, 0f, 24f)).enemy = EnemyGroup("Ambush", new Vector3(4f, -1.6f, 34f));
                break;
        }
    }

    // A box the player walks into, with the trigger on it.
    static T Zone<T>(Vector3 at) where T : Component
    {
        var go = new GameObject(typeof(T).Name) { layer = LayerMask.NameToLayer("Ignore Raycast") }; // no ray (sight, aim, shot) meets it
        go.transform.position = at;
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(8f, 4f, 1f);
        return go.AddComponent<T>();
    }

    // Enemies that come when the group is switched on: a factory at each point, facing the player.
    static GameObject EnemyGroup(string name, params Vector3[] at)
    {
        var group = new GameObject(name);
        group.SetActive(false);
        foreach (Vector3 point in at)
        {
            BriraroAiFactory factory = BuildFactory(point, true);
            factory.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            factory.transform.SetParent(group.transform, true);
        }
        return group;
    }
}
