/*
 * Makes an object lethal on contact. Moving collisions can kill the player or explode enemy body
 * parts, glass it hits is broken instead, and while its animation runs a trigger touch on the
 * melee hitbox also kills the player. Start caches the Rigidbody, an Animation from this object or
 * a parent, and an Animator from this object or else a parent. OnCollisionEnter depends on rB,
 * while OnTriggerEnter judges motion from the Animator when there is one and otherwise from this
 * object's Animation.
 */
using UnityEngine;

public class crashOnCollision : MonoBehaviour
{
	public bool CrashPlayer;
	public bool hasAnimation;
	public bool CrashEnemies;
	
	public GameObject animatedPrefab;
	private Animator animator;
	private new Animation animation;
	private Rigidbody rB;
	private bool isMoving;


	void Update(){
	}



	 void Awake(){
		if(animatedPrefab != null){
		foreach(var item in animatedPrefab.GetComponentsInChildren<MeshCollider>())
		{
			item.enabled = false;	
		}
		}
	}

	
	void Start()
	{
		if (this.gameObject.GetComponentInParent<Animation>()!=null){
			animation = this.gameObject.GetComponentInParent<Animation>();
		}
		if (this.gameObject.GetComponent<Rigidbody>()!=null){
			rB = this.gameObject.GetComponent<Rigidbody>();
		}
		else
			Debug.Log("Attach RigidBody");
		if (this.gameObject.GetComponent<Animator>()!=null){
			animator = this.gameObject.GetComponent<Animator>();
		}
		else
			animator = this.gameObject.GetComponentInParent<Animator>();

	}
	void OnCollisionEnter(Collision collision){
		BreakGlass script = collision.gameObject.GetComponent<BreakGlass>();
		if(script != null)
		{
			script.Break();
			// Glass scatters from the first contact point against the travel direction at strength
			// 50: a velocity of (0,0,10) gives (0,0,-50). The return skips every kill check for
			// that collision.
			script.InitRadialScattering(collision.contacts[0].point, rB.velocity.normalized * -50);
			return;
		}
		// Any speed above zero counts, and the player is matched only by the object name
		// "_Player".
		if(rB.velocity.magnitude > 0 && CrashPlayer)
	 	{	
			 if (collision.gameObject.name == "_Player")
	 				{

                        PlayerActions curr = PlayerActions.CURRENT;
                        curr.Kill(base.transform.position);
					}
		}
		if(rB.velocity.magnitude > 0 && CrashEnemies)
	 	{	
			
			GameObject hook = collision.gameObject;
					if(hook.GetComponentInParent<BriraroAiBodyPart>() != null)
					{	
						hook.GetComponentInParent<BriraroAiBodyPart>().ExplodeParent();
						hook = null;
					}
				
		}
		if(this.animation != null)
		{
			if(this.animation.isPlaying)
				if(this.CrashPlayer)
					if (collision.gameObject.name == "_Player")
				{
			
					PlayerActions curr = PlayerActions.CURRENT;
				
					curr.Kill(this.transform.position);
					}
		}
		// With hasAnimation set, every non-glass collision freezes all rigidbody movement and
		// rotation.
		if(hasAnimation)
		{
		rB.constraints = RigidbodyConstraints.FreezeAll;
		}
	}

	void OnCollisionExit(Collision collision){

	}

	void OnTriggerEnter(Collider other){
		if(animator != null){
            // A normalizedTime below 1 on layer 0 means the current state has not finished its
            // first pass; a looping state past one loop reads 1 or more.
            isMoving = animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1;
		}
		else if(GetComponent<Animation>() != null)
		{
			isMoving = GetComponent<Animation>()[GetComponent<Animation>().clip.name].normalizedTime < 1;
		}
		// isMoving keeps its last value when neither an Animator nor an Animation is found.
		if(isMoving)
		{
			if (this.CrashPlayer)
				if(other.gameObject.name == "MeleeHitbox")
			{
			
				PlayerActions curr = PlayerActions.CURRENT;
				
				curr.Kill(this.transform.position);
				}
		}
		else
		{
			if (this.gameObject.GetComponent<SphereCollider>())
				this.gameObject.GetComponent<SphereCollider>().enabled = false;
		}
			

	}

	

	
}
