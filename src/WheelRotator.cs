/*
 * Spins wheel objects around their local X axis in step with the distance the object moves each
 * frame, and plays engine, stop and brake sounds from animation events.
 */
using System.Collections.Generic;
using UnityEngine;

public class WheelRotator : MonoBehaviour
{
	public AudioSource carSound;
	public AudioSource carSecondSound;
	public AudioSource carStoppedSound;

	public List<GameObject> wheels = new List<GameObject>();
	public float speedModifier = 100f;

	Vector3 lastPos;
	Vector3 curPos;
	float distance;
	float rotateX;
	float rotateY;
	float rotateZ;
	float rotationAcc;
	float rotationBase = 1f;
	AudioSource TirBrake;

	void Start()
	{
		lastPos = Vector3.zero;
		curPos = Vector3.zero;
	}

	void Update()
	{
		lastPos = curPos;
		curPos = gameObject.transform.position;
		distance = Vector3.Distance(lastPos, curPos);

		// Skips while the previous position is the origin, as on the first frame after Start.
		if (lastPos != Vector3.zero)
		{
			// Degrees come from distance times 100 by default: moving 0.05 units in a frame adds 5
			// degrees to the running total.
			rotateX = rotationBase * distance * speedModifier;
			rotationAcc += rotateX;

			for (int i = 0; i < wheels.Count; i++)
			{
				GameObject wheel = wheels[i];
				if (wheel != null)
				{
					wheel.transform.localEulerAngles = new Vector3(rotationAcc, 0f, 0f);
				}
			}
		}
	}

	public void OnMainAnimationStart()
	{
		Debug.Log("car started");
		carSound.Play();
		if (carSecondSound != null)
		{
			carSecondSound.Play();
		}
	}

	public void OnMainAnimationEnd()
	{
		Debug.Log("car stopped");
		carStoppedSound.Play();
		if (TirBrake != null)
		{
			// Fades out the brake sound started by OnTruckStart.
			AudioManager.Instance.FadeoutAndDestroy(TirBrake.gameObject, 0.2f);
		}
	}

	public void OnTruckStart()
	{
		TirBrake = AudioManager.Instance.PlaySound(AudioManager.AudioClipsGameObjects["TRUCKALLEY_BRAKE"], gameObject.transform.position, 0f, 128);
		TirBrake.transform.parent = gameObject.transform;
	}

	public void OnTruckEnd()
	{
	}
}
