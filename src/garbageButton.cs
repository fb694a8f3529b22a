/*
 * Fires the animator trigger "startGarbageCrasher" from three sources: any collision with this
 * object, the K key pressed in a frame, or an outside call to activateButton.
 */
using UnityEngine;

public class garbageButton : MonoBehaviour
{   
    public Animator animatorButton;
    void OnCollisionEnter(Collision collision){
        animatorButton.SetTrigger("startGarbageCrasher");
    }
	// Update is called once per frame
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.K)){
            animatorButton.SetTrigger("startGarbageCrasher");
        }
	}

    public void activateButton()
    {
        animatorButton.SetTrigger("startGarbageCrasher");
    }
}
