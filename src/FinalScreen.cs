/*
 * On start, sets the text overlay's two subtitle lines to a closing announcement, moving the first
 * subtitle to its local origin and then to world height -0.41.
 */
using UnityEngine;

public class FinalScreen : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        ((GameObject.Find("_TextOverlay").GetComponent<TextManager>().transform.Find("Subtitle1"))).gameObject.transform.localPosition = Vector3.zero;

        TextManager.SetSubtitle("SUPERHOT Kickstarter - coming in April!", true, true);

        TextManager.THIS.Subtitle1.transform.position = new Vector3(0, -0.41f, 0);

        TextManager.SetSubtitle2("Visit studio.example / @studio_example on Twitter / SUPERHOT on Facebook", false);
    }
}
