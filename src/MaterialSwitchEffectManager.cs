/*
 * Holds the settings shared by a set of MaterialSwitchEffect nodes and drives them:
 * StartSwitchEffect and StopSwitchEffect reset every node and pick the black or red direction, and
 * Update advances the graph from its first node each frame. IsSwitchingEffect reports whether any
 * node is still mid-animation.
 */
using UnityEngine;
using System.Collections.Generic;


public class MaterialSwitchEffectManager : MonoBehaviour {

	public float Speed = 5f;
	public AnimationCurve HDR = new AnimationCurve();
	public float HDRAnimDelay = 3f;
	public Material DstMaterial;
	public Material SrcMaterial;

	private int GraphDepth = 5;

	public List<MaterialSwitchEffect> MaterialSwitchEffects = new List<MaterialSwitchEffect>();

	protected bool switchToBlack;
	protected bool switchToRed;

	public int HDRValueHandle { get; protected set; }
	public int BlackFocusValueHandle { get; protected set; }
	public bool IsSwitchingEffect;


	/// <summary>
	/// Every node writes through the IDs cached here, so this Awake has to run before any node
	/// update.
	/// </summary>
	public void Awake()
	{
		HDRValueHandle = Shader.PropertyToID("_HDRPhase");
		BlackFocusValueHandle = Shader.PropertyToID("_BlackFocus");
	}

	public void StartSwitchEffect()
	{
		for (int i = 0; i < MaterialSwitchEffects.Count; i++) {

			MaterialSwitchEffects[i].SetMaterialToSrcMaterial();
			MaterialSwitchEffects[i].Reset();
		}

		switchToBlack = true;
		switchToRed = false;
	}

	public void StopSwitchEffect()
	{
		for (int i = 0; i < MaterialSwitchEffects.Count; i++) {

			MaterialSwitchEffects[i].SetMaterialToDstMaterial();
			MaterialSwitchEffects[i].Reset();
		}

		switchToRed = true;
		switchToBlack = false;
	}

	/// <summary>
	/// Once a direction is chosen, an empty MaterialSwitchEffects list throws here; the red walk is
	/// capped at GraphDepth, 5 steps from the first node.
	/// </summary>
	public void Update()
	{
		if (switchToRed) {

			MaterialSwitchEffects[0].SwitchToRedUpdate(0, GraphDepth);

		} else if (switchToBlack) {

			MaterialSwitchEffects[0].SwitchToBlackUpdate();
		}

		bool anyActive = false;

		for (int i = 0; i < MaterialSwitchEffects.Count; i++) {

			MaterialSwitchEffect effect = MaterialSwitchEffects[i];

			// A finished switch holds Progress at 1 with HDRProgress back at 0.
			if ((effect.Progress > 0f && effect.Progress < 1f) || effect.HDRProgress > 0f) {

				anyActive = true;
				break;
			}
		}

		if (anyActive) {

			IsSwitchingEffect = true;

		} else {

			IsSwitchingEffect = false;
		}
	}
}
