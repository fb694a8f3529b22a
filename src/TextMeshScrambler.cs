/*
 * Scrambles a TextMesh's text, then unscrambles it over Duration seconds of unscaled time, with
 * the scramble amount taken from ScramblingCurve; OnEnable resets the clock, so re-enabling
 * replays it.
 */
using UnityEngine;

public class TextMeshScrambler : MonoBehaviour
{
    public AnimationCurve ScramblingCurve;
    public float Duration = 1;

    protected TextMesh textMesh;
    protected float elapsedTime = 0;
    protected string originalText = "";
    void Start()
    {
        textMesh = this.gameObject.GetComponent<TextMesh>();
        originalText = textMesh.text;
        textMesh.text = StringScrambler.GetScrambledString(originalText, ScramblingCurve.Evaluate(0f), "▀ ▄ █ ▌ ▐░ ▒ ▓ ■▪");
    }

    void OnEnable()
    {
        elapsedTime = 0;
    }

    void Update()
    {
        elapsedTime += Time.unscaledDeltaTime;

        if (elapsedTime < Duration)
        {
            // Progress is elapsed over Duration: 0.25 s into 1 s evaluates the curve at 0.25. With
            // Duration zero or below, the original text shows at once.
            textMesh.text = StringScrambler.GetScrambledString(originalText, ScramblingCurve.Evaluate(elapsedTime / Duration), "▀ ▄ █ ▌ ▐░ ▒ ▓ ■▪");
        }
        else
        {
            textMesh.text = originalText;
        }
    }
}
