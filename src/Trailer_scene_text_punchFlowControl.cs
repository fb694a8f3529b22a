/*
 * Runs the level script: it fades in, passes a pipe-separated list of text segments to
 * IntroTextSegway, then calls Wait(1000).
 */
using UnityEngine;

public class Trailer_scene_text_punchFlowControl : LevelTimeline {

    void Start() {
        Init();

        WaitForLevelLoad();

        StandardFadeIn(1f);

        IntroTextSegway("DD>SUPER|DD>HOT|DD>SUPER|DD>HOT|DD>SUPER|DD>HOT|DD>SUPER|DD>HOT|DD>SUPER|DD>HOT|DD>SUPER|DD>HOT|DD>SUPER|DD>HOT|");

        Wait(1000);
    }
}
