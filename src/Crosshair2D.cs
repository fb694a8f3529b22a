/*
 * Shows one of several 2D crosshairs chosen by CrosshairType. Awake gathers every child Crosshair
 * into a dictionary for lookup by type and a list for changes that touch all of them. Switching
 * type hides them all, shows the chosen one and punches it when the type changes. A timed reload
 * animation turns the gun crosshair back to rest. Each frame the script refreshes Ray from
 * CameraManager's crosshair ray and turns its own camera off at full blackness, in step with the
 * main camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("SUPERHOT/Player/2D Crosshair")]
public class Crosshair2D : MonoBehaviour
{
    public static Crosshair2D Instance;
    public Camera CrosshairCamera;
    public GameObject CrosshairGameObject;

    /// <summary>
    /// Uses CrosshairTypeComparer, which hashes each type by the enum's integer value.
    /// </summary>
    private Dictionary<CrosshairType, Crosshair> crosshairs = new Dictionary<CrosshairType, Crosshair>(new CrosshairTypeComparer());
    private List<Crosshair> crosshairsList = new List<Crosshair>();
    public float PunchScale = 1.5f;
    public float PunchTime = 0.3f;

    public Ray Ray
    {
        get;
        private set;
    }

    private CrosshairType currentType;

    public float ActiveAlfa = 0.666f;
    public float InactiveAlfa = 0.3f;

    private void Awake()
    {
        Instance = this;
        // Dictionary.Add throws if two children share a Type, so each type may appear only once.
        foreach (var C in GetComponentsInChildren<Crosshair>())
        {
            crosshairs.Add(C.Type, C);
            C.Setup(PunchTime, PunchScale);

            crosshairsList.Add(C);
        }

        // None is shown only if a crosshair of that type exists; otherwise every crosshair stays
        // hidden.
        SetCrosshairType(CrosshairType.None, false);
        ActiveAlfaColor = new Color(1f, 1f, 1f, ActiveAlfa);
        InactiveAlfaColor = new Color(1f, 1f, 1f, InactiveAlfa);
    }

    public Crosshair GetCrosshair(CrosshairType type)
    {
        if (!crosshairs.ContainsKey(type)) return null;
        return crosshairs[type];
    }

    public Crosshair GetCurrentCrosshair()
    {
        return GetCrosshair(currentType);
    }

    private bool reloadAnim = false;
    private float reloadAnimTime;
    private float reloadAnimelapsedTime;
    /// <summary>
    /// Starts the gun crosshair turned -90 degrees at 75% of its original scale; Update then counts
    /// elapsed time against the given time.
    /// </summary>
    public void PlayReloadAnim(float time)
    {
        reloadAnim = true;
        reloadAnimTime = time;
        reloadAnimelapsedTime = 0f;
        var gun = GetCrosshair(CrosshairType.Gun);
        gun.transform.localRotation = Quaternion.Euler(0f, 0f, -90f);
        gun.transform.localScale = gun.OriginalScale * 0.75f;
    }

    private void Update()
    {
        RecalculateRay();
        CrosshairCamera.enabled = !CameraManager.Instance.BlacknessFade.Equals(1f);


        if (reloadAnim)
        {
            var gun = GetCrosshair(CrosshairType.Gun);
            // Uses scaled delta time, so the animation stops advancing when the time scale is
            // zero.
            reloadAnimelapsedTime += Time.deltaTime;

            if (reloadAnimelapsedTime >= reloadAnimTime)
            {
                StopReloadAnim();
                gun.Punch();
            }
            else
            {
                // The angle falls linearly to 0; for example, a time of 1 with 0.25 elapsed gives
                // 90 × 0.75 = 67.5 degrees.
                gun.transform.localRotation = Quaternion.Euler(0f, 0f, 90f * (1f - (reloadAnimelapsedTime / reloadAnimTime)));
            }
        }
    }

	/// <summary>
	/// Clears the flag and straightens the gun crosshair; it leaves the scale unchanged.
	/// </summary>
	public void StopReloadAnim ()
	{
		var gun = GetCrosshair (CrosshairType.Gun);
		reloadAnim = false;
		gun.transform.localRotation = Quaternion.Euler (0f, 0f, 0f);
	}

    public void TurnOffRenderers()
    {
        for (int i = 0; i < crosshairsList.Count; i++)
        {
            crosshairsList[i].Renderer.enabled = false;
        }
    }

    public void TurnOnRenderers()
    {
        for (int i = 0; i < crosshairsList.Count; i++)
        {
            crosshairsList[i].Renderer.enabled = true;
        }
    }

    /// <summary>
    /// While set, SetEnabled(true) keeps the renderers off.
    /// </summary>
    private bool isDisabledHard = false;

    public void DisableHard()
    {
        isDisabledHard = true;
    }

    public void CancelDisableHard()
    {
        isDisabledHard = false;
    }

    public void SetEnabled(bool value)
    {
        if (value && !isDisabledHard)
        {
            TurnOnRenderers();
        }
        else
        {
            TurnOffRenderers();
        }

        // The hotswitch crosshair follows value directly and ignores the hard-disable flag.
        HotswitchCrosshair.Instance.gameObject.SetActive(value);
    }

    private void RecalculateRay()
    {
        Ray = CameraManager.Instance.GetCrosshairRay();
    }

    public CrosshairType GetCurrentType()
    {
        return currentType;
    }

    public void SetCrosshairType(CrosshairType ctype, bool forcePunch = false)
    {
        // Punches only when the type actually changes or forcePunch is set, and never for None or
        // Gun.
        var shouldBePunched = (currentType != ctype || forcePunch) && ctype != CrosshairType.None && ctype != CrosshairType.Gun;
        currentType = ctype;

        for (int i = 0; i < crosshairsList.Count; i++)
            crosshairsList[i].gameObject.SetActive(false);

        var current = GetCurrentCrosshair();
        if (current == null) return;

        current.gameObject.SetActive(true);

        if (shouldBePunched)
            current.Punch();
    }

    public void SetColor(Color32 crosshairColor)
    {
        for (var i = 0; i < crosshairsList.Count; i++) crosshairsList[i].SetColor(crosshairColor);
    }

    private Color ActiveAlfaColor;
    private Color InactiveAlfaColor;

    /// <summary>
    /// White tint with alpha ActiveAlfa or InactiveAlfa, 0.666 or 0.3 by default; the colors are
    /// built in Awake, so later changes to the alpha fields have no effect.
    /// </summary>
    public void SetReady(bool ready)
    {
        SetColor(ready ? ActiveAlfaColor : InactiveAlfaColor);
    }
}

public class CrosshairTypeComparer : IEqualityComparer<CrosshairType>
{
    public bool Equals(CrosshairType x, CrosshairType y)
    {
        return x == y;
    }

    public int GetHashCode(CrosshairType obj)
    {
        return (int)obj;
    }
}
