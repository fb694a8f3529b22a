/*
 * On first contact with an Environment-layer object, removes this component and passes this object
 * to chopScript.ChopRagDollSUPERHOT.
 */
using UnityEngine;


public class CutPartOnCollision : MonoBehaviour
{

	void Start()
	{

	}

	void Update()
	{

	}

	private void OnCollisionEnter(Collision col)
	{
        
		if (col.gameObject.layer == LayerMask.NameToLayer("Environment"))
		{
			Destroy(this);

			chopScript.ChopRagDollSUPERHOT(gameObject);


		}
	}
}
