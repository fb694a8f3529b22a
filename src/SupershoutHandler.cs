/*
 * Registers a handler that turns each message from SupershoutClient into an on-screen word, and
 * drives the client's polling every frame.
 */
using UnityEngine;
using Assets.Scripts.Utilities.Replays;
using Assets.Scripts.Utilities;

public class SupershoutHandler : MonoBehaviour 
{
    public float HeartbeatInterval = 0.1f;

	// Use this for initialization
	void Start () 
    {
        // The event is static, so earlier subscribers are cleared first; otherwise handlers from a
        // previous instance would keep firing.
        SupershoutClient.ClearHandlers();

        SupershoutClient.OnNewMessages += messages =>
        {
            for (int i = 0; i < messages.Length; i++ )
            {
                // Declared inside the loop, so each queued closure keeps its own message.
                string message = messages[i];

                // Queued through the marshal so display happens on the main thread; message i is
                // delayed i seconds.
                DelayedInvokeMarshal.Instance.Enqueue(
                     () =>
                     {
                         // The two keywords play a sound and show a styled overlay word; any other
                         // text is shown briefly through DisplayQuick.
                         if ((message == "\\SUPER") || (message == "/HOT"))
                         {
                             // SUPER picks the super2 clip and a thin font; HOT picks hot2 and a
                             // bold font.
                             var clip = (message == "\\SUPER") ? AudioManager.AudioClips["Sounds/Source/super2"] : AudioManager.AudioClips["Sounds/Source/hot2"];
                             string text = (message == "\\SUPER") ? "SUPER" : "HOT";

                             TextOverlayFonts font = (message == "\\SUPER") ? TextOverlayFonts.RobotoThin : TextOverlayFonts.RobotoBold;
                             TextManager.Display(new OverlayWord[] {new OverlayWord(text)
                                                                        .SetAnimationType(TextOverlayAnimationTypes.NoEffect, 2f)
                                                                        .SetFont(font)
                                                                        .SetAudio(clip)
                                                                        .SetSizeScale(0.8f)
                                                                        .SetColor(Color.white)
                                                                        .SetBlackFading(false)
                                                                    });
                         }
                         else
                         {
                             TextManager.DisplayQuick(message, 0.4f);
                         }
                     }, i);                    
            }
        };
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Called every frame, but the client itself limits requests to one per HeartbeatInterval
        // and one at a time.
        SupershoutClient.Heartbeat(HeartbeatInterval);
	}

    void OnApplicationQuit()
    {
        // Drops handlers on quit so the static event keeps no reference to this component.
        SupershoutClient.ClearHandlers();
    }

}
