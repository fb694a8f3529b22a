/*
 * Pooled player muzzle flash that animates a quad through the shader's _Phase over quadTTL seconds
 * while one light plays. It returns itself to the pool once both have finished. OnPoolExit
 * randomizes the quad's roll, resets the timer and flags, and calls Update immediately so the quad
 * starts at phase 0.
 */
using System;
using UnityEngine;

public class MuzzleFlashPlayer : MonoBehaviour, IPoolable
{
	public RendererWrapper QuadRenderer;
	private float quadPhase;
	private float startTime;
	public float quadTTL;
	private bool lightDone;
	private bool quadDone;
	public SimpleVelrevoAnimateLight light;


	void Awake()
	{
		// The light reports completion through this callback, which is assigned once per instance
		// and reused across pool cycles.
		light.OnAnimEnd = LightDone;
	}

	void LightDone()
	{
		lightDone = true;
	}

	void Update()
	{
		if (QuadRenderer != null && !quadDone)
		{
			quadPhase = (Time.time - startTime) / quadTTL;
			QuadRenderer.material.SetFloat("_Phase", quadPhase);
			if (quadPhase >= 1f)
			{
				quadDone = true;
			}
		}


		if (quadDone && lightDone)
		{
			PoolerScript.Instance.PoolObject(gameObject);
		}
	}

	// IPoolable

	public void OnPoolEnter()
	{
	}

	public void OnPoolExit()
	{
		QuadRenderer.transform.RotateAround(QuadRenderer.transform.position, QuadRenderer.transform.forward, UnityEngine.Random.Range(0f, 360f));

		startTime = Time.time;
		quadDone = false;
		lightDone = false;
		Update();
	}

	public bool IsReady()
	{
		return true;
	}
}
