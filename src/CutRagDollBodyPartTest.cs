/*
 * Once game time passes one second, removes itself and calls chopScript.ChopRagDollSUPERHOT on
 * BoneToChop with a material loaded in Start.
 */
using UnityEngine;


public class CutRagDollBodyPartTest : MonoBehaviour
{

	public GameObject BoneToChop;

    float delay = 1f;

	void Start()
	{
		chopfill = Resources.Load("Materials/Enemy Materials/EnemyMaterial MAIN") as Material;
	}

	public Material chopfill;

	void Update()
	{
		if (Time.time > delay)
		{
			Destroy(this);
			chopScript.ChopRagDollSUPERHOT(BoneToChop, chopfill);


		}
	}



}
