// The player a level scene holds, for the level builder to call (Scenes.BuildPlayer): the body "_Player" tagged "Player" with
// its controller, actions, camera rig (with the idle and death camera animations), hands and kamikaze collider, two camera looks (the main one second, as
// teleports turn cameraScripts[1]), the cameras the rig looks up by name ("UICamera", "_Camera"), the crosshairs and
// the pause switch; and a floor under it to walk on.
using UnityEngine;

public static partial class Scenes
{
    public static GameObject BuildPlayer(Vector3 position)
    {
        var player = new GameObject("_Player") { tag = "Player", layer = LayerMask.NameToLayer("Player") };
        player.transform.position = position;
        player.AddComponent<CharacterController>().height = 1.49f; // PlayerController stands it 0.11 + height above the ground
        var floor = new GameObject("Floor") { layer = LayerMask.NameToLayer("Environment") };
        floor.transform.position = position + new Vector3(0f, -1.7f, 0f); // its top 1.6 below: the game takes the player's position as eye height
        floor.AddComponent<BoxCollider>().size = new Vector3(200f, 0.2f, 200f);
        Part(player, "Forward");
        Part(Part(player, "Hands"), "Standard");
        GameObject kamikaze = Part(player, "Kamikaze");
        kamikaze.layer = player.layer;
        kamikaze.AddComponent<BoxCollider>().size = new Vector3(0.7f, 1.4f, 0.7f); // inside the body's at any turn: an enemy's sight meets the body first
        kamikaze.AddComponent<CustomCollider>();

        GameObject weaponCamera = Part(player, "WeaponCamera");
        Look(weaponCamera, weaponCamera, Part(weaponCamera, "Pitch"));
        GameObject head = Part(player, "Head");
        Look(head, player, head);
        GameObject container = Part(head, "CameraContainer");

        new GameObject("UICamera").AddComponent<Camera>();
        var scene = new GameObject("_Camera") { tag = "MainCamera" };
        var standard = scene.AddComponent<Camera>();
        scene.AddComponent<CameraProxy>();
        scene.AddComponent<GlowHitter>();
        var blackness = Part(scene, "Blackness").AddComponent<Camera>();
        var prefab = scene.AddComponent<StandardCameraPrefab>();
        prefab.StandardCamera = standard;
        prefab.BlacknessCamera = blackness;
        new GameObject("DampedCameraFollower").AddComponent<DampedCameraFollower>().CameraToFollow = standard;

        var lookTime = player.AddComponent<CameraLookTimeControl>();
        var animation = player.AddComponent<Animation>();
        var cameras = player.AddComponent<CameraManager>();
        cameras.Container = container.transform;
        cameras.CameraLookTimeControl = lookTime;
        cameras.CameraAnimation = animation;
        player.AddComponent<HandManager>();
        player.AddComponent<PlayerController>().groundLayers = LayerMask.GetMask("Default", "Environment");
        player.AddComponent<PlayerActions>();
        player.AddComponent<PlayerDebugActions>();
        animation.AddClip(Clip(1f, null), "PlayerCameraIdle");
        animation.AddClip(Clip(0.6f, "OnDeathAnimationComplete"), "PlayerCameraDeath");
        player.AddComponent<CameraDeathAnimationEventReciever>();

        var crosshairs = new GameObject("Crosshair");
        crosshairs.AddComponent<Crosshair2D>().CrosshairCamera = crosshairs.AddComponent<Camera>();
        new GameObject("HotswitchCrosshair").AddComponent<HotswitchCrosshair>();
        new GameObject("Pause").AddComponent<Pause>();
        return player;
    }

    // A camera animation of the given length, sending its end event to the player.
    static AnimationClip Clip(float length, string endEvent)
    {
        var clip = new AnimationClip();
        clip.SetCurve("", typeof(Transform), "localPosition.y", AnimationCurve.Linear(0f, 0f, length, 0f));
        if (endEvent != null) clip.AddEvent(new AnimationEvent { time = length, functionName = endEvent });
        return clip;
    }

    static void Look(GameObject on, GameObject pivotX, GameObject pivotY)
    {
        var look = on.AddComponent<CameraLook>();
        look.pivotX = pivotX.transform;
        look.pivotY = pivotY.transform;
    }

    static GameObject Part(GameObject parent, string name)
    {
        var part = new GameObject(name);
        part.transform.SetParent(parent.transform, false);
        return part;
    }
}
