/*
 * Adds a child TextMesh that shows this object's rigidbody velocity each frame and turns to face
 * the object tagged Player.
 */
using UnityEngine;

public class DebugTextBillboard : MonoBehaviour {
	
	private GameObject player;
	private Transform t;
	private TextMesh text;
	
	void Start () 
	{
		// Create new child holder for TextMesh
		t = new GameObject().transform;
		t.parent = this.transform;
		t.localPosition = Vector3.zero;
		t.gameObject.name = "debugTextBillboard";
		player = GameObject.FindWithTag("Player");
		
		// Add text component to holder
		text = t.gameObject.AddComponent<TextMesh>();
		text.alignment = TextAlignment.Center;
		text.anchor = TextAnchor.MiddleCenter;
		text.GetComponent<Renderer>().material = TextManager.fonts[0].material;
		text.color = Color.red;
		text.fontSize = 60;
		text.characterSize = 0.02f;
		text.font = TextManager.fonts[0];
	}
	
	void Update () 
	{
	
		text.text = gameObject.GetComponent<Rigidbody>().velocity.ToString();
		// Looks at the player's position mirrored through the text, so the text's forward points
		// away from the player and reads the right way round.
		t.transform.LookAt(2*t.transform.position - player.transform.position);
	
	}
}
