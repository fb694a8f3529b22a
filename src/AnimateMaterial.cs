/*
 * Pushes animatedValue into one float property of this object's material on every frame.
 * AnimateMaterialValue chooses that property by name and resets the value to its starting number.
 */
using UnityEngine;

public class AnimateMaterial : MonoBehaviour {

    public float animatedValue = 0;
    private int field;

    private Material m;

    // Use this for initialization
    void Start () {
        // Reading renderer.material gives this object its own material instance, so SetFloat
        // changes only this object and not others sharing the asset.
        m = gameObject.GetComponent<Renderer>().material;

    }

    public void AnimateMaterialValue(float time, string f, float from, float to)
    {
        animatedValue = from;
        field = Shader.PropertyToID(f);
    }

    public void AnimateMaterialValue(string f, float time1, float from1, float to1, float time2, float to2){
        animatedValue = from1;
        field = Shader.PropertyToID(f);
    }

	// Update is called once per frame
	void Update () {
        m.SetFloat(field, animatedValue);
	}
}
