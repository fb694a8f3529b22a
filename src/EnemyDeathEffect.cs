/*
 * Tweens fadeState linearly to 1.01 over one second and writes it each frame into the first
 * material's _Phase shader property.
 */
using UnityEngine;
using Holoville.HOTween;

public class EnemyDeathEffect : MonoBehaviour {

    private float fadeTime = 1f;
    public float fadeState;

    private void Start() {
        HOTween.To(this, fadeTime, new TweenParms().Prop("fadeState", 1.01f)
                 .UpdateType(UpdateType.Update).Ease(EaseType.Linear).AutoKill(true));
    }

    public void SetFadeTimeQuicker() {
    }

    private void Update() {
        GetComponent<Renderer>().materials[0].SetFloat("_Phase", fadeState);
    }
}
