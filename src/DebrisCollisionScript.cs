using System;
using UnityEngine;

public class DebrisCollisionScript : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{
		
	}
	/// <summary>
	/// On first contact, a random kick is applied, then this component removes itself, so each
	/// piece is kicked once.
	/// </summary>
	void OnCollisionEnter(Collision col)
	{	
		// About 30 percent of hits get a strong push toward negative x. The rest get a mostly
		// upward hop. The integer Range excludes the upper bound: -12 to -3.
		if(UnityEngine.Random.value >0.7 ){
		this.GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(-12,-2), UnityEngine.Random.Range(1f,2f), UnityEngine.Random.Range(-3,5)), ForceMode.Impulse);
		}
		else
		this.GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(-1,2), UnityEngine.Random.Range(2f,4f), UnityEngine.Random.Range(-1,1)), ForceMode.Impulse);
		Destroy(this);
	}
	// Update is called once per frame
	void Update()
	{
		
	}
}
