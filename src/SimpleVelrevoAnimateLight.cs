/*
 * Fades a light in over inTime on a quarter sine and out over outTime on a quarter cosine, then
 * disables it and raises OnAnimEnd. The fade restarts whenever the component is enabled again
 * after Start.
 */
using UnityEngine;

  public class SimpleVelrevoAnimateLight : MonoBehaviour
  {
	private float mainLightIntensity;
	private float mainLightRange;

	public Light target;

	public float inTime = 1;
	public float outTime = 1;

	public bool unscaledTime;
	private float timeAcc = 0f;
    public delegate void OnAnimEndDelegate();
    public OnAnimEndDelegate OnAnimEnd;

	// Use this for initialization
	void Start ()
	{
		if (target == null)
			target = this.gameObject.GetComponent<Light>();
		// Captures the peak intensity and range before ResetValues zeroes them.
		mainLightIntensity = target.intensity;
		mainLightRange = target.range;
		firstActivation = false;
		ResetValues();
	}

	/// <summary>
	/// Keeps OnEnable, which runs before Start, from resetting the light before its peak values are
	/// captured.
	/// </summary>
	private bool firstActivation = true;
	void OnEnable()
	{
		if (!firstActivation)
		{
			ResetValues();
		}
	}

	void ResetValues()
	{
		target.intensity = 0;
		target.range = 0;
		timeAcc = 0;
		target.enabled = true;
	}

	// Update is called once per frame
	void Update ()
	{
		target.range = mainLightRange;
		if (timeAcc < inTime + outTime)
		{
			timeAcc += (unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
			if (timeAcc < inTime)
			{
				// Example: inTime 1 and timeAcc 0.5 give sin(π/4), about 0.707 of the peak.
				target.intensity = mainLightIntensity * Mathf.Sin((timeAcc / inTime) * Mathf.PI / 2);
			}
			else if (timeAcc < inTime + outTime)
			{
				target.intensity = mainLightIntensity * Mathf.Cos(((timeAcc - inTime) / outTime) * Mathf.PI / 2);
			}
			else
			{
				// Runs once, on the frame timeAcc first reaches inTime + outTime; after that the
				// outer check fails.
				target.intensity = 0;
				target.enabled = false;
				if(OnAnimEnd != null)
					OnAnimEnd();
			}
		}
	}
}
