/*
 * Publishes a static Instance, set in Awake to the most recently awakened copy, so other code can
 * reach the four post-effect MonoBehaviour references assigned in the inspector.
 */
using UnityEngine;

public class QualityEffectReferencer : MonoBehaviour {

    public static QualityEffectReferencer Instance;

    public MonoBehaviour AAEffectComponent;
    public MonoBehaviour GammaEffectComponent;
    public MonoBehaviour ChromaticAberrationEffect;
    public MonoBehaviour BlitRenderTextureEffect;


    void Awake() {
        Instance = this;
    }

    void Update() {

    }
}
