/*
 * Eases this object's uniform scale toward targetScale every frame, then clamps it and removes
 * this component.
 */
using System;
using UnityEngine;

public class AnimateScale : MonoBehaviour
{
    public float targetScale = 0.5f;

    public float currentScale = 0f;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Each second closes a tenth of the gap: with a target of 0.5, a scale of 0 and 0.02 s
        // frames, the first step adds 0.001.
        this.currentScale += (this.targetScale - this.currentScale) / 10f * Time.deltaTime;
        base.transform.localScale = Vector3.one * this.currentScale;
        if (this.currentScale > this.targetScale)
        {
            this.currentScale = this.targetScale;
            base.transform.localScale = Vector3.one * this.currentScale;
            UnityEngine.Object.Destroy(this);
        }
    }
}
