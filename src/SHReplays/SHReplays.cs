/*
 * Component that advances the replay manager's recording clock each frame and, when disabled, ends
 * any recording (dropping its last frame) and any playback.
 */
using UnityEngine;

namespace SHReplays
{
    public class SHReplays : MonoBehaviour
    {
        public void Update()
        {
            SHReplaysManager.Instance.UpdateTime();
        }

        public void OnDisable()
        {
            if (SHReplaysManager.Instance.IsRecording)
            {
                SHReplaysManager.Instance.StopRecording(true);
                SHReplaysManager.Instance.StopPlayback();
            }
            else if (SHReplaysManager.Instance.Playback)
            {
                SHReplaysManager.Instance.StopPlayback();
            }
        }
    }
}
