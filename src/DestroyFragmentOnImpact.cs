/*
 * On any collision, spawns the black crystal shatter particles at this object's position and
 * rotation, then destroys the object.
 */
using UnityEngine;


public class DestroyFragmentOnImpact : MonoBehaviour
{

	void Start()
	{

	}


	void Update()
	{

	}

	private void OnCollisionEnter(Collision col)
	{
        StaticParticles.InstantiateParticles(StaticParticles.CURRENT.BlackCrystalShatterParticles, transform.position, transform.rotation);
		Destroy(gameObject);
	}
}
