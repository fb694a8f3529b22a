/*
 * Makes a thrown katana stick into surfaces and then wobble. Until it is nailed, each frame it
 * casts a ray between two transforms once the pickup's rigidbody is fast enough. Glass is broken
 * and the blade flies on. Any other hit records the hit point, plays sound and particles, alerts
 * nearby AI and sets nailed. After that, the blade swings about the hit point back and forth. Both
 * the swing angle and the speed are halved at each reversal, until totalLoops forward swings are
 * counted.
 */
using UnityEngine;

public class KatanaSticker : MonoBehaviour {

	public float rotationSpeed = 500f;
	public int totalLoops = 5;
	public float magnitude = 2f;
    public GameObject WallImpactParticles;
    public Vector3 ParticlesSpawnPointOffset;

	public KatanaPickup KatanaPickup;

	private Vector3 pivot;
	private Vector3 surfaceNormal;
	private Vector3 surfaceTangent;
	
	private float angle;
	private float currentAngle;
	
	private Vector3 axis;

	private bool backwards;

	private bool nailed = false;
	private int loops = 0;
    public Transform RaycastStart;
    public Transform RaycastEnd;

    void Update () {

		if (!nailed) {
			
			var rigidBody = KatanaPickup.GetComponent<Rigidbody>();
			
			// Slow katanas never test for a hit, so a blade that is dropped or resting does not
			// stick.
			if (rigidBody != null && rigidBody.velocity.magnitude > magnitude) {

				var layerMask = 0;
				
				layerMask = 0;
				// The ray only tests these four layers.
				layerMask |= 1 << LayerMask.NameToLayer("Environment");
				layerMask |= 1 << LayerMask.NameToLayer("Smashers");
				layerMask |= 1 << LayerMask.NameToLayer("Props");
				layerMask |= 1 << LayerMask.NameToLayer("Glass");
			
				RaycastHit hit;
                Vector3 rayDiff = RaycastEnd.position - RaycastStart.position;
                // The ray runs from RaycastStart toward RaycastEnd and is exactly as long as the
                // gap between them.
                if (Physics.Raycast(RaycastStart.position, rayDiff.normalized, out hit, rayDiff.magnitude, layerMask)) {
                    
                    BreakGlass breakGlass = hit.collider.gameObject.GetComponent<BreakGlass>();
                    if (breakGlass != null)
                    {
                        breakGlass.Break();
                        breakGlass.InitRadialScattering(hit.point, rigidBody.velocity * -1f);
                        // Returning leaves nailed false, so the katana keeps flying and can still
                        // stick into something behind the glass.
                        return;
						
                    }
					
					KatanaPickup.DisablePhysics( true, true );
					KatanaPickup.MakeInstantlyPickable();
                    // From the next frame on, the swing branch runs and no more raycasts are made.
                    nailed = true;

                    pivot = hit.point;
					surfaceNormal = hit.normal;
			
					surfaceTangent = Vector3.Cross( surfaceNormal.Equals( Vector3.up ) ? Vector3.right : surfaceNormal, Vector3.up );
					
                    AudioManager.Instance.PlaySound(AudioManager.AudioClipsGameObjects["Sounds/katana_wall_hit"] , pivot);

                    var normal = -surfaceNormal;
					var direction = (pivot - KatanaPickup.transform.position).normalized;
					// This is the angle between the flight direction and the inverted surface
					// normal. Clamp keeps Acos valid when the dot product drifts just past ±1. The
					// axis is perpendicular to both vectors, so the swing stays in the plane they
					// span.
					angle = Mathf.Rad2Deg * Mathf.Acos(Mathf.Clamp(Vector3.Dot( direction,  normal), -1f, 1f));			
					axis = Vector3.Cross( direction, normal );
			
					currentAngle = 0f;
					// The first swing overshoots by half: a 40° impact gives a 60° first swing.
					angle *= 1.5f;

				    StaticParticles.InstantiateParticles(WallImpactParticles, pivot + ParticlesSpawnPointOffset, Quaternion.FromToRotation(Vector3.up, normal));
                    BriraroAiManager.CURRENT.AlertInRadius(transform.position, 5f, 0.2f, 5f);
                    if (KatanaPickup.BodyPart != null)
                    {
                        if (AchievementManager.Instance != null)
                            AchievementManager.Instance.KatanaAchievement.EnemieAttached();
                    }
				}
			}
			
		} else if(nailed && totalLoops > loops) {
			
			var step = 0f;
			
			if(!backwards) {
				if(currentAngle < angle) {
					step = rotationSpeed *  Time.deltaTime;
					currentAngle += step;
					
					// With angle 60 and speed 500, the forward swing ends after 60°. The backward
					// swing then covers 30° at 250/s, and the next forward swing covers 15° at
					// 125/s. loops counts forward swings only.
					if(currentAngle >= angle) {
						backwards = true;
						angle *= 0.5f;
						rotationSpeed *= 0.5f;
						currentAngle = 0f;
					
						loops++;
					}
				}
			} else {
					
				if(currentAngle < angle) {
					step = rotationSpeed *  Time.deltaTime;
					currentAngle += step;
					// Negated so that RotateAround turns the blade the other way on the backward
					// swing.
					step = -step;
					
					if(currentAngle >= angle) {
						backwards = false;
						angle *= 0.5f;
						rotationSpeed *= 0.5f;
						currentAngle = 0f;
					}
				}
			}
			
			KatanaPickup.transform.RotateAround(pivot, axis, step);
		}	
	}
}
