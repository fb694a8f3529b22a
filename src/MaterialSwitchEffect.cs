/*
 * Animates two shader floats on one renderer's material, a black-focus value and an HDR phase read
 * through the manager's curve, from a Progress value that climbs to 1 at Manager.Speed per second.
 * Effects link into a graph through ConnectedEffects and pass each frame's update along it, so the
 * switch spreads out from the node the manager drives. Manager, Renderer and the manager's handle
 * IDs must be set before any update.
 */
using UnityEngine;
using System.Collections.Generic;


public class MaterialSwitchEffect : MonoBehaviour {

	public MaterialSwitchEffectManager Manager;
	public RendererWrapper Renderer;

	public float Progress { get; protected set; }
	public float HDRProgress { get; protected set; }
	public float BlackFocusProgress { get; protected set; }
	protected float prevProgress;
	protected float delay;
	private bool switchingToBlack;


	public List<MaterialSwitchEffect> ConnectedEffects = new List<MaterialSwitchEffect>();


	/// <summary>
	/// At Speed 5 and 0.02 s frames Progress gains 0.1 per frame; at 0.3 both values are 0.6, at
	/// 0.75 HDR is 0.5 and black focus holds 1. Neighbours receive the update only once this node
	/// is past halfway, and unscaled time keeps it moving when timeScale is 0.
	/// </summary>
	public void SwitchToBlackUpdate(MaterialSwitchEffect invoker = null)
	{
		if (Renderer != null && !switchingToBlack) {

			Progress += Manager.Speed * Time.unscaledDeltaTime;
			Progress = Mathf.Clamp01(Progress);

			if (Progress > 0.5f && prevProgress <= 0.5f) SetMaterialToDstMaterial();

			if (Progress >= 0 && Progress < 0.5f) {

				BlackFocusProgress = HDRProgress = Progress * 2f;

			} else {

				HDRProgress = 1f - (Progress - 0.5f) * 2f;
				BlackFocusProgress = 1f;
			}

			Renderer.material.SetFloat(Manager.BlackFocusValueHandle, BlackFocusProgress);
			Renderer.material.SetFloat(Manager.HDRValueHandle, Manager.HDR.Evaluate(HDRProgress));

			prevProgress = Progress;


			if (Progress > 0.5f) {

				switchingToBlack = true;
				for (int i = 0; i < ConnectedEffects.Count; i++) {

					MaterialSwitchEffect effect = ConnectedEffects[i];

					// Skipping the caller stops direct back-and-forth calls; a longer cycle in
					// the graph stops at an effect that is already passing the update on.
					if (effect != invoker) effect.SwitchToBlackUpdate(this);
				}
				switchingToBlack = false;
			}
		}
	}

	public void SwitchToRedUpdate(int depth, int depthMax, MaterialSwitchEffect invoker = null)
	{
		if (Renderer != null) {

			BlackFocusProgress = 1;

			// delay grows with scaled time at Speed per second and must exceed depthMax - depth:
			// with depthMax 5 the root waits past 5, about one second at Speed 5, while a node at
			// depth 5 starts after one frame, so the reversal begins at the far end.
			if (delay > depthMax - depth) {

				Progress += Manager.Speed * Time.unscaledDeltaTime;
				Progress = Mathf.Clamp01(Progress);

				if (Progress > 0.5f && prevProgress <= 0.5f) SetMaterialToSrcMaterial();

				if (Progress >= 0 && Progress < 0.5f) {

					HDRProgress = Progress * 2f;


				} else {

					HDRProgress = 1f - (Progress - 0.5f) * 2f;
				}

				// Black focus falls from 1 to 0 as Progress rises.
				BlackFocusProgress = 1f - Progress;

				prevProgress = Progress;

			} else {

				delay += Manager.Speed * Time.deltaTime;
			}

			Renderer.material.SetFloat(Manager.BlackFocusValueHandle, BlackFocusProgress);
			Renderer.material.SetFloat(Manager.HDRValueHandle, Manager.HDR.Evaluate(HDRProgress));
		}

		// Recursion stops at depthMax, which also ends cycles in the graph; it runs even for a
		// node without a Renderer.
		if (depth < depthMax) {

			for (int i = 0; i < ConnectedEffects.Count; i++) {

				MaterialSwitchEffect effect = ConnectedEffects[i];

				if (effect != invoker) effect.SwitchToRedUpdate(depth + 1, depthMax, this);
			}
		}
	}

	public void SetMaterialToDstMaterial()
	{
		Renderer.material.SetFloat(Manager.BlackFocusValueHandle, 1f);
	}

	public void SetMaterialToSrcMaterial()
	{
		Renderer.material.SetFloat(Manager.BlackFocusValueHandle, 0f);
	}

	/// <summary>
	/// Values start slightly above zero so the manager counts the effect as active at once, and
	/// prevProgress is cleared so the halfway crossing fires again.
	/// </summary>
	public void Reset()
	{
		if (!Application.isPlaying) return;

		Progress = 0.01f;
		prevProgress = 0f;

		delay = 0;

		HDRProgress = 0.01f;

		Renderer.material.SetFloat(Manager.HDRValueHandle, Manager.HDR.Evaluate(HDRProgress));

		BlackFocusProgress = 0.01f;

		Renderer.material.SetFloat(Manager.BlackFocusValueHandle, BlackFocusProgress);
	}
}
