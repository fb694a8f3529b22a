// The player a level scene holds, for the level builder to call (Scenes.BuildPlayer): the body tagged "Player" with
// its controller, actions, camera rig (with the idle and death camera animations), hands and kamikaze collider, two camera looks (the main one second, as
// teleports turn cameraScripts[1]), the cameras the rig looks up by name ("UICamera", "_Camera"), the crosshairs and
// the pause switch; and a floor under it to walk on. Game classes are added by name, so the player holds whatever part of them the build has.
using UnityEngine;

public static partial class Scenes
{
    static readonly System.Reflection.Assembly PlayerGame = System.Reflection.Assembly.Load("Game");

    public static GameObject BuildPlayer(Vector3 position)
    {
        var player = new GameObject("Player") { tag = "Player", layer = LayerMask.NameToLayer("Player") };
        player.transform.position = position;
        player.AddComponent<CharacterController>();
        var floor = new GameObject("Floor") { layer = LayerMask.NameToLayer("Environment") };
        floor.transform.position = position + new Vector3(0f, -2.21f, 0f); // its top 2.11 below, where PlayerController snaps to
        floor.AddComponent<BoxCollider>().size = new Vector3(200f, 0.2f, 200f);
        Part(player, "Forward");
        Part(Part(player, "Hands"), "Standard");
        GameObject kamikaze = Part(player, "Kamikaze");
        kamikaze.layer = player.layer;
        kamikaze.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
        AddGame(kamikaze, "CustomCollider");

        GameObject weaponCamera = Part(player, "WeaponCamera");
        Look(weaponCamera, weaponCamera, Part(weaponCamera, "Pitch"));
        GameObject head = Part(player, "Head");
        head.transform.localPosition = new Vector3(0f, 0.8f, 0f);
        Look(head, player, head);
        GameObject container = Part(head, "CameraContainer");

        new GameObject("UICamera").AddComponent<Camera>();
        var scene = new GameObject("_Camera");
        var standard = scene.AddComponent<Camera>();
        AddGame(scene, "CameraProxy");
        AddGame(scene, "GlowHitter");
        var blackness = Part(scene, "Blackness").AddComponent<Camera>();
        Component prefab = AddGame(scene, "StandardCameraPrefab");
        Set(prefab, "StandardCamera", standard);
        Set(prefab, "BlacknessCamera", blackness);
        Set(AddGame(new GameObject("DampedCameraFollower"), "DampedCameraFollower"), "CameraToFollow", standard);

        Component lookTime = AddGame(player, "CameraLookTimeControl");
        var animation = player.AddComponent<Animation>();
        Component cameras = AddGame(player, "CameraManager");
        Set(cameras, "Container", container.transform);
        Set(cameras, "CameraLookTimeControl", lookTime);
        Set(cameras, "CameraAnimation", animation);
        AddGame(player, "HandManager");
        Set(AddGame(player, "PlayerController"), "groundLayers", (LayerMask)LayerMask.GetMask("Default", "Environment"));
        AddGame(player, "PlayerActions");
        animation.AddClip(Clip(1f, null), "PlayerCameraIdle");
        animation.AddClip(Clip(0.6f, "OnDeathAnimationComplete"), "PlayerCameraDeath");
        AddGame(player, "CameraDeathAnimationEventReciever");

        var crosshairs = new GameObject("Crosshair");
        Set(AddGame(crosshairs, "Crosshair2D"), "CrosshairCamera", crosshairs.AddComponent<Camera>());
        AddGame(new GameObject("HotswitchCrosshair"), "HotswitchCrosshair");
        AddGame(new GameObject("Pause"), "Pause");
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
        Component look = AddGame(on, "CameraLook");
        Set(look, "pivotX", pivotX.transform);
        Set(look, "pivotY", pivotY.transform);
    }

    static GameObject Part(GameObject parent, string name)
    {
        var part = new GameObject(name);
        part.transform.SetParent(parent.transform, false);
        return part;
    }

    static Component AddGame(GameObject go, string type)
    {
        System.Type t = PlayerGame.GetType(type);
        return t == null ? null : go.AddComponent(t);
    }

    static void Set(Component component, string field, object value)
    {
        if (component != null) component.GetType().GetField(field).SetValue(component, value);
    }
}
