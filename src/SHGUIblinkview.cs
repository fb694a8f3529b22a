/*
 * Toggles its own hidden flag each time blinkTime seconds of unscaled time pass and counts the
 * toggles in BlinkCounter; SetFlipped starts it in the opposite phase.
 */
using UnityEngine;
using UnityEngine.UI;

public class SHGUIblinkview : SHGUIview {

    float timer;
    bool clicker;
    public int BlinkCounter;
    public float blinkTime = 0.2f;
    public SHGUIblinkview(float blinkTime) {
        this.timer = blinkTime;
        this.blinkTime = blinkTime;
    }

    public SHGUIblinkview SetFlipped() {
        this.hidden = !this.hidden;
        return this;
    }

    public override void Update() {
        base.Update();
        timer -= Time.unscaledDeltaTime;
        if(timer < 0){
            BlinkCounter++;
            timer = blinkTime;
            this.hidden = !this.hidden;
        }
    }
}
