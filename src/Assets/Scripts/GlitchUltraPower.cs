/*
 * Runs a charge-and-kill power that fills a meter while the camera looks straight at an enemy,
 * then freezes time, teleports the player to that enemy, explodes it and flies the player back to
 * a resting spot. Update is the per-frame driver: it asks GetEnemy for a target and calls
 * AffectBody once Value reaches 1. AffectBody schedules ExplodeBody, which calls
 * ReturnOverPyramid, which later sets HoverMode. HoverMode in turn changes which layers GetEnemy's
 * ray can be blocked by. currentlyAnnihilatedEnemy keeps the meter from charging while a kill is
 * underway, and effectTween animates effectProgressCurrent, which Update pushes to a camera effect
 * every frame.
 */
using System;
using UnityEngine;
using Assets.Scripts.Utilities;
using Utilities.CameraEffects;
using Holoville.HOTween.Core;

namespace Assets.Scripts
{
    class GlitchUltraPower
    {
        public static GlitchUltraPower Instance;

        /// <summary>
        /// Set by AffectBody and cleared by ExplodeBody; while it is non-null, Update takes the
        /// draining branch even if an enemy is in view, so a second kill cannot start
        /// mid-animation.
        /// </summary>
        private PejAiBody currentlyAnnihilatedEnemy;
        // Parameters for this class

        public float Acceleration { get; set; }
        public float Decceleration { get; set; }

        /// <summary>
        /// Charge meter kept in 0..1 by Mathf.Clamp01 in Update; reaching 1 triggers AffectBody.
        /// </summary>
        public float Value { get; protected set; }

        // Runtime fields
        public float Speed { get; protected set; }

        public CameraEffectsInterpolator Interpolator { get; protected set; }

        public PlayerHand PlayerHand { get; protected set; }

        /// <summary>
        /// Looked up by object name in the constructor; if no such object exists, ReturnOverPyramid
        /// schedules nothing.
        /// </summary>
        public GameObject RestingPlace;
        /// <summary>
        /// Handle of the pending return flight, kept so a new kill or a new return can cancel it
        /// and at most one is queued through this field.
        /// </summary>
        private Guid? ReturnOverPyramidHandle;
        /// <summary>
        /// Set true at the end of the return flight and false when a kill starts; while true,
        /// GetEnemy drops the Environment layer from its mask, so walls no longer block the enemy
        /// ray.
        /// </summary>
        public bool HoverMode = false;

        private AudioSource UltraKillSound;
        private AudioSource UltraKillFlightStartSound;
        private AudioSource UltraKillFlightReturnSound;
        private AudioSource UltraKillFlightEndSound;

        [HideInInspector] public float effectProgressCurrent = 0.0f; // for tweening
        

        public GlitchUltraPower(CameraEffectsInterpolator interpolator, PlayerHand playerHand,
            float acceleration = 0.25f, float decceleration = 5f)
        {
            Interpolator = interpolator;
            Acceleration = acceleration;
            Decceleration = decceleration;
            this.PlayerHand = playerHand;
            RestingPlace = GameObject.Find("HoverOverPyramidSpot");
            Instance = this;
        }

        /// <summary>
        /// Remembers which Update branch ran last frame, so Speed restarts from 0 whenever the
        /// player switches between charging and draining.
        /// </summary>
        protected bool WasObjectInFront = false;

        /// <summary>
        /// Value rises with a growing Speed, so charging speeds up the longer the target is held.
        /// With Acceleration 0.25 starting from 0, Value is about 0.125·t², so it reaches 1 after
        /// roughly 2.8 s. Draining uses Decceleration 5 and falls at about 2.5·t², so a full meter
        /// empties in about 0.63 s. While not charging, any pickup, glass or bullet under the
        /// crosshair is also hit; each Affect method does nothing when given null.
        /// </summary>
        public virtual void Update(float deltaTime, GameObject objectInFront = null, Vector3? point = null)
        {
            var enemy = GetEnemy();
            if (enemy != null && currentlyAnnihilatedEnemy == null )
            {
                if (!WasObjectInFront)
                {
                    Speed = 0f;
                }

                Speed += Acceleration * deltaTime;
                Value += Speed * deltaTime;

                WasObjectInFront = true;

                Value = Mathf.Clamp01(Value);
                if(Value >= 1f)
                    AffectBody(enemy);
            }
            else
            {
                if (WasObjectInFront)
                {
                    Speed = 0f;
                }

                Speed += Decceleration * deltaTime;
                Value -= Speed * deltaTime;

                WasObjectInFront = false;

                if (objectInFront != null)
                {
                    // A pickup may sit on the hit collider's object or on its direct parent; both
                    // are tried.
                    var gunPickup = objectInFront.GetComponent<GunPickup>();
                    if (gunPickup == null && objectInFront.transform.parent != null)
                    {
                        gunPickup = objectInFront.transform.parent.GetComponent<GunPickup>();
                    }
                    AffectGunPickup(gunPickup);
                    // Without a hit point, the glass scatters from the world origin.
                    AffectGlass(objectInFront.GetComponent<BreakGlass>(), point.HasValue ? point.Value : Vector3.zero);
                    AffectBullet(objectInFront.GetComponent<Bullet>());
                }
            }
            
            Value = Mathf.Clamp01(Value);

            // update most recent punch pyramid give to render
            CameraEffectsManager.Instance["UltraPunchUpdateExternally"].SetTimeAndUpdate(effectProgressCurrent);
        }

        /// <summary>
        /// Returns whether a bullet was present and sliced.
        /// </summary>
        protected virtual bool AffectBullet(Bullet bullet)
        {
            if (bullet != null)
            {
                bullet.SliceInHalf( Vector3.up, 0, true );
                
               
                PlayerActions.ShakeGlowReaction(0.5f );
                return true;
            }

            return false;
        }

        protected virtual bool AffectGunPickup(GunPickup gunPickup)
        {
            if (gunPickup != null)
            {
                PlayerActions.ShakeGlowReaction(0.5f);
                gunPickup.Shatter();
                return true;
            }

            return false;
        }

        protected virtual bool AffectGlass(BreakGlass glass, Vector3 point)
        {
            if (glass != null)
            {
                glass.Break();
                glass.InitRadialScattering(point, CameraManager.Instance.GetCrosshairRay().direction*20f);
                PlayerActions.ShakeGlowReaction(0.1f);
                return true;
            }

            return false;
        }

        Holoville.HOTween.Tweener effectTween;

        /// <summary>
        /// Runs only on a live body with a controller. It stops the player, freezes game time with
        /// forcedTimeScale 0, cancels any pending return flight, and teleports the player to a spot
        /// 0.5 units back from the head along the camera's forward. The effect tween is time-scale
        /// independent, so it still runs while time is frozen. Its target is 1 minus 0.1 per
        /// remaining enemy, so with 3 enemies it goes to 0.7. Both the tween and the queued
        /// explosion use 0.5 × 0.75 = 0.375 as their length.
        /// </summary>
        protected virtual bool AffectBody(PejAiBody body)
        {
            if (body != null && ( body.controller != null && !body.controller.IsDead ) )
            {
                UltraKillFlightStartSound = AudioManager.Instance.PlayClip( AudioManager.AudioClips[ "UltraKillFlightStart"], null, 0.4f, AudioManager.Instance.mixerInterfaceSFX);
                PlayerController.Instance.Stop();
                currentlyAnnihilatedEnemy = body;
                HoverMode = false;
                TimeControl.forcedTimeScale = 0f;
                CameraEffectsManager.Instance[ "StaticPunch" ].Play();
                if( ReturnOverPyramidHandle.HasValue )
                    DelayedInvokeMarshal.Instance.Cancel(ReturnOverPyramidHandle.Value);
                PlayerActions.CURRENT.KillsByJumping = false;
                PlayerActions.duration = 0.5f;
                LevelFlowControl.Instance.LockPlayerLookAt( body.head.transform, true, 0.4f );
                PlayerActions.Teleport( body.head.transform.position - (CameraManager.Instance.StandardCameraTransform).forward * 0.5f, body.head.transform.position, false, Holoville.HOTween.EaseType.EaseInOutExpo );
                
                // Kill the previous tween first, so two tweens never drive effectProgressCurrent
                // at once.
                if(effectTween != null )
                    effectTween.Kill();

                effectTween = Holoville.HOTween.HOTween.To(this, PlayerActions.duration * 0.75f,
                    new Holoville.HOTween.TweenParms().Prop("effectProgressCurrent",
                        (1f - LevelFlowControl.Instance.GetCurrentEnemyCountWithSpawners() * 0.1f)).UpdateType(Holoville.HOTween.UpdateType.TimeScaleIndependentUpdate)
                        .Ease(Holoville.HOTween.EaseType.EaseInOutBounce).AutoKill(true));
                        
                DelayedInvokeMarshal.Instance.Enqueue(() =>
                {
                    ExplodeBody(body);
                    TimeControl.GetNewSimplifiedTimeShifter(0.5f, 1f);
                    LevelFlowControl.Instance.ReleasePlayerLookAt();
                    PlayerLookater.MakePlayerLookAt(body.head.transform.position);
                }, PlayerActions.duration * 0.75f);
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks liveness again, since the body may have died during the delay. It plays the kill
        /// sound with randomized pitch, tweens the effect back to 0, lets time run at 0.2 speed and
        /// starts the return flight. currentlyAnnihilatedEnemy is cleared even when the body was
        /// already dead, so charging can resume.
        /// </summary>
        protected virtual void ExplodeBody(PejAiBody body)
        {
            if (body != null && (body.controller != null && !body.controller.IsDead))
            {
                UltraKillSound = AudioManager.Instance.PlayClip( AudioManager.AudioClips[ "UltraKill"], null, 0.3f, AudioManager.Instance.mixerInterfaceSFX);
                UltraKillSound.gameObject.AddComponent<RandomizePitchOnStart>().PitchRandomization = 0.7f;
                body.Explode();

                if (effectTween != null)
                    effectTween.Kill();

                effectTween = Holoville.HOTween.HOTween.To(this, PlayerActions.duration * 0.75f,
                    new Holoville.HOTween.TweenParms().Prop("effectProgressCurrent", (0)).UpdateType(Holoville.HOTween.UpdateType.TimeScaleIndependentUpdate)
                        .Ease(Holoville.HOTween.EaseType.EaseInOutBounce).AutoKill(true));
                LevelFlowControl.Instance.ReleasePlayerLookAt();
                TimeControl.forcedTimeScale = 0.2f;
                // springem z powrotem
                ReturnOverPyramid();
                CameraEffectsManager.Instance[ "UltraPunchUpdateExternally" ].SetTimeAndUpdate( 0f );

            }
            currentlyAnnihilatedEnemy = null;
        }

        /// <summary>
        /// Cancels any earlier pending return, then queues a new one after 1. If the ULTRA flag is
        /// off by then, it does nothing. Otherwise it flies the player to RestingPlace over 0.75,
        /// facing a point 5 units ahead. With sound, the return clip fades out and the end clip
        /// plays at 0.75 × 0.85 ≈ 0.64. At 0.75 time freezes again and HoverMode turns on.
        /// </summary>
        public void ReturnOverPyramid(bool withSound = true)
        {
            if(ReturnOverPyramidHandle.HasValue )
                DelayedInvokeMarshal.Instance.Cancel(ReturnOverPyramidHandle.Value);

            if (RestingPlace != null)
            {
                ReturnOverPyramidHandle = DelayedInvokeMarshal.Instance.Enqueue(() =>
                {
                    if (!PlayerActions.CURRENT.ULTRA)
                        return;

                    if (withSound)
                    {
                        UltraKillFlightReturnSound =
                            AudioManager.Instance.PlayClip(
                                AudioManager.AudioClips["UltraKillFlightReturn"], null, 1f, AudioManager.Instance.mixerInterfaceSFX);
                    }

                    PlayerController.Instance.Stop();
                    PlayerActions.duration = 0.75f;
                    LevelFlowControl.Instance.LockPlayerLookAt( (PlayerActions.CURRENT.transform.position) + CameraManager.Instance.StandardCameraTransform.forward * 5f, false, 1.0f );

                    PlayerActions.Teleport(RestingPlace.transform.position,
                        (PlayerActions.CURRENT.transform.position) + CameraManager.Instance.StandardCameraTransform.forward*5f,
                        false, Holoville.HOTween.EaseType.EaseInExpo);

                    if (withSound)
                    {
                        // play traveling out-soundclip
                        DelayedInvokeMarshal.Instance.Enqueue(() =>
                        {
                            UltraKillFlightReturnSound.gameObject.AddComponent<AudioFadeOutAndDestroy>().fadeoutTime = 0.2f;
                            UltraKillFlightEndSound = AudioManager.Instance.PlayClip(
                                    AudioManager.AudioClips["UltraKillFlightEnd"], null, 0.2f, AudioManager.Instance.mixerInterfaceSFX);
                        }, PlayerActions.duration * 0.85f);
                    }

                    DelayedInvokeMarshal.Instance.Enqueue(() =>
                    {
                        TimeControl.forcedTimeScale = 0f;
                        LevelFlowControl.Instance.ReleasePlayerLookAt();
                        PlayerLookater.MakePlayerLookAt( (PlayerActions.CURRENT.transform.position) + CameraManager.Instance.StandardCameraTransform.forward * 5f );
                        HoverMode = true;
                    }, PlayerActions.duration);

                }, 1f);
            }
        }

        /// <summary>
        /// Casts 40 units from the current camera. A hit counts only if it lands on the Enemies
        /// layer and the collider has a BriraroAiBodyPart. Outside hover mode, Environment is also
        /// in the mask, so a wall in front of an enemy takes the hit and the result is null.
        /// </summary>
        protected PejAiBody GetEnemy()
        {
            PejAiBody target = null;

            var layerMask = 1 << LayerMask.NameToLayer("Enemies");

            if (!HoverMode)
                layerMask |= (1 << LayerMask.NameToLayer("Environment"));

            RaycastHit targetHit = new RaycastHit();
            if (Physics.Raycast(CameraManager.Instance.CurrentCameraTransform.position, CameraManager.Instance.CurrentCameraTransform.forward, out targetHit, 40f, layerMask))
            {
                if (targetHit.collider.transform.gameObject.layer == LayerMask.NameToLayer("Enemies"))
                {
                    var bodyPart = targetHit.collider.gameObject.GetComponent<BriraroAiBodyPart>();
                    if (bodyPart != null)
                    {
                        target = bodyPart.GetBody();
                    }
                }
            }
            return target;
        }
    }
}
