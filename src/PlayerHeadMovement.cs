using UnityEngine;

public class PlayerHeadMovement : MonoBehaviour
{
	Animator anim;
CharacterController characterController;
	PlayerController playerController;


	void Awake()
	{
		anim = GetComponent<Animator>();
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		Animate();
	}

	void Animate()
	{
		// Passes the time scale to the animator so head motion follows slow motion.
		anim.SetFloat("Timescale",Time.timeScale);
	}
}
