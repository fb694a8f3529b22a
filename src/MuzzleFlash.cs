/*
 * Pooled muzzle flash that plays a quad animation and two light animations, then returns itself to
 * the pool once all three have finished. Awake hooks the lights' OnAnimEnd callbacks to set their
 * done flags. OnPoolExit randomizes the quad's roll, resets the timer and flags, and calls Update
 * at once so the quad starts at phase 0. Update pushes the elapsed fraction of QuadTTL into the
 * shader's _Phase, and at 1 it releases QuadRecorder's mimic and marks the quad done.
 */
using System;
using UnityEngine;

public class MuzzleFlash : MonoBehaviour, IPoolable
{
	private bool initialized;
	public RendererWrapper QuadRenderer;
	public float QuadTTL;
	public SimpleVelrevoAnimateLight lightEnviro;
	public SimpleVelrevoAnimateLight lightEnemy;
	public LanridorThis QuadRecorder;
	private float quadPhase;
	private float startTime;	
	private bool lightEnviroDone;
	private bool lightEnemyDone;
	private bool quadDone;

	void Awake()
	{
		lightEnviro.OnAnimEnd = LightEnviroDone;
		lightEnemy.OnAnimEnd = LightEnemyDone;
	}

	void LightEnviroDone()
	{
		lightEnviroDone = true;
	}

	void LightEnemyDone()
	{
		lightEnemyDone = true;
	}

	void Update()
	{
		if (QuadRenderer != null && !quadDone)
		{
			// With QuadTTL at 0.1, the phase is 0.5 after 0.05 seconds and reaches 1 at 0.1
			// seconds.
			quadPhase = (Time.time - startTime) / QuadTTL;
			QuadRenderer.material.SetFloat("_Phase", quadPhase);
			if (quadPhase >= 1f)
			{
				QuadRecorder.ReleaseMimic();
				quadDone = true;
			}
		}

		if (lightEnviroDone && lightEnemyDone && quadDone)
		{
			// Pooling happens only after the quad and both lights report done, and OnPoolExit
			// clears those flags again.
			PoolerScript.Instance.PoolObject(gameObject);
		}
	}

	// IPoolable

	public void OnPoolEnter()
	{
	}

	public void OnPoolExit()
	{
		QuadRenderer.gameObject.transform.RotateAround(QuadRenderer.transform.position, QuadRenderer.transform.forward, UnityEngine.Random.Range(0f, 360f));
		startTime = Time.time;
		quadDone = false;
		lightEnviroDone = false;
		lightEnemyDone = false;
		Update();
	}

	public bool IsReady()
	{
		return true;
	}
}
