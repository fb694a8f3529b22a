/*
 * Builds a block from a random scattered pose into its placed pose as the player approaches
 * Target, but only while the static EffectRunning flag is set. Start takes the block's scene pose
 * as the final pose and picks a random start pose. Update maps the player's distance to a progress
 * value and interpolates between the two poses. At full progress it enables the collider and flags
 * ClientChurchFlowControl.
 */
using UnityEngine;

public class ClientBlock : MonoBehaviour
{
	public Vector3 FinalPosition;

	public Quaternion FinalRotation;

	public Vector3 StartPosition;

	public Quaternion StartRotation;

	public Transform Player;

	public Transform Target;

	private bool animationFinished;

	private ClientChurchFlowControl clientFlowControl;

	public static bool EffectRunning;

	private void Start()
	{
		FinalPosition = base.transform.position;
		FinalRotation = base.transform.rotation;
		// The inside-sphere offset of up to 15 is added to an offset of exactly 10, so the start
		// point lies between 0 and 25 units from the final position.
		StartPosition = FinalPosition + Random.insideUnitSphere * 15f + Random.onUnitSphere * 10f;
		StartRotation = Quaternion.Euler(Random.insideUnitSphere * 360f);
		Player = PlayerActions.CURRENT.gameObject.transform;
		clientFlowControl = Object.FindObjectOfType<ClientChurchFlowControl>();
	}

	private void Update()
	{
		if (!animationFinished && EffectRunning)
		{
			float distance = Vector3.Distance(Player.transform.position, Target.position);
			distance -= 5f;
			// The first 5 units are subtracted from the distance, so at a distance of 25 the
			// progress is 20, which places the block halfway. Within 5 units the progress is 40
			// and the block is fully placed. Beyond 46 units the progress is -1, which Lerp clamps
			// to the start pose.
			float progress = 40f - Mathf.Clamp(distance, 0f, 41f);
			base.transform.position = Vector3.Lerp(StartPosition, FinalPosition, progress / 40f);
			base.transform.rotation = Quaternion.Lerp(StartRotation, FinalRotation, progress / 40f);
			if (progress >= 40f)
			{
				if (GetComponent<Collider>() != null)
				{
					GetComponent<Collider>().enabled = true;
				}
				if (clientFlowControl != null)
				{
					clientFlowControl.CloseToTeminalATM = true;
				}
			}
		}
	}
}
