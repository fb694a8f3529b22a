/*
 * On Hit, distortion jumps to a random 0.1–0.2 and tweens to zero over 0.2 seconds; it is written
 * to the stored materials each frame once a hit has happened.
 */
using UnityEngine;
using Holoville.HOTween;

public class GlitchEffect : MonoBehaviour {

	private Material[] m;
	private Tweener t;
	public float distortion;

	// Use this for initialization
	void Start () {
		foreach(Transform child in transform){
			if(child.gameObject.GetComponent<Renderer>() != null){
				if(child.gameObject.GetComponent<Renderer>().material != null){
					// Each matching child overwrites m, so the last child with a renderer supplies
					// the materials.
					m = child.gameObject.GetComponent<Renderer>().materials;
				}	
			}
		}	
	}
	
	// Update is called once per frame
	void Update () {
		if(t != null){
			for(int i = 0; i < m.Length; i++) m[i].SetFloat("_Distortion", distortion);
		}
	}

	public void Hit(){
		if(t != null) t.Kill();
		distortion = Random.Range(0.1f,0.2f);
		t = HOTween.To(this, 0.2f, new TweenParms().Prop("distortion", 0).UpdateType(UpdateType.Update).Ease(EaseType.Linear).AutoKill(true));
	}
}
