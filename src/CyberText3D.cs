/*
 * Shows a 3D object's Text as a label on the ASCII interface and keeps it over the object on
 * screen. Once the game app exists, the first Update builds a hidden view for the label and adds
 * it to that app. After that, the renderer's visibility each frame decides whether the view shows.
 * A change from hidden to seen starts a fade in with a punch, and the reverse starts a fade out.
 */
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class CyberText3D : MonoBehaviour {
    static List<CyberText3D> allTexts = new List<CyberText3D>();

    public string Text;

    SHGUIguruchatwindow textView;
    Renderer attachedRenderer;
    bool wasVisible;
    bool isVisible;

    void Start() {
        allTexts.Add(this);
        attachedRenderer = GetComponent<Renderer>();
    }

    void Update() {
        if (AppAsciiGame.Instance == null) {
            return;
        }

        if (textView == null) {
            textView = new SHGUIguruchatwindow(null);
            textView.showInstructions = false;
            textView.SetAlign(SHAlign.Center);
            textView.SetContent(Text);
            textView.overrideFadeInSpeed = 0.5f;
            textView.overrideFadeOutSpeed = 0.1f;
            textView.DontKillOnFadeOut = true;
            textView.hidden = true;
            textView.DisregardParentsFadeSpeeds = true;
            AppAsciiGame.Instance.AddSubView(textView);
        }

        wasVisible = isVisible;
        if (attachedRenderer.isVisible) {
            isVisible = true;
            textView.hidden = false;
            var screenPos = CameraManager.Instance.CurrentCamera.WorldToScreenPoint(transform.position);
            // Scales pixel x into grid columns and shifts left by half the message length to
            // centre it; pixel 960 of 1920 at 160 columns with a 10-character message gives 75.
            textView.x = (int) ((float) screenPos.x / CameraManager.Instance.CurrentCamera.pixelWidth * SHGUI.current.resolutionX) - textView.message.Length / 2;
            // Screen pixels count up from the bottom but grid rows count down from the top, hence
            // the subtraction.
            textView.y = SHGUI.current.resolutionY - (int) ((float) screenPos.y / CameraManager.Instance.CurrentCamera.pixelHeight * SHGUI.current.resolutionY);
        } else {
            textView.hidden = true;
            isVisible = false;
        }

        if (wasVisible && !isVisible) {
            textView.fadingOut = true;
            textView.fadingIn = false;
        } else if (isVisible && !wasVisible) {
            textView.fadingOut = false;
            textView.fadingIn = true;
            textView.PunchIn(0f);
        }
    }
}
