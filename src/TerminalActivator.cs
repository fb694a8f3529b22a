/*
 * Launches a named SHGUI app when activated, only once per object, pausing time and audio, and
 * resumes the level when the app's view closes. OnActivate records the secret as unlocked, fades
 * music objects and keeps the launched view; Update watches that view and, once it has faded out
 * or is marked for removal, restores audio and time and destroys both this component and its
 * ActivatorPickup.
 */
using UnityEngine;


[RequireComponent(typeof(ActivatorPickup))]
public class TerminalActivator : MonoBehaviour {

	public string SHGUIApp;
	
	public int SecretNumber = 1;
	
	public bool withBackground = true;
	
	 private SHGUIview view;
	
	void Start () 
	{
		hoverer = GetComponentInChildren<Hoverer>();
		if(hoverer != null)
			hoverer.HoverAvailable(true);
	}
	 private Hoverer hoverer;
	
	void Update () 
	{
		if(view != null)
		{
			// && binds tighter than ||, so either a nearly faded view that is fading out or a
			// removed view ends the app.
			if(view.fade < 0.05f && view.fadingOut || view.remove)
	  		{
	  			LevelFlowControl.Instance.AudioFadeInSubmasterChannel(0.1f);
	  			LevelFlowControl.Instance.ExitFromSHApp(true);
	  			view = null;
	  			TimeControl.forcedTimeScale = -1;
	  			Destroy(this);
	  			Destroy(GetComponent<ActivatorPickup>());
		  	}
	  	}
	  
	}
		
	private bool secretFound;
	
	private GameObject[] allGameObjects;
	public void OnActivate()
	{
		if(CameraManager.Instance.IsPhotoModeActive())
			return;
		
		if(secretFound)
		{
			AudioManager.Instance.PlayClip(AudioManager.AudioClips["Sounds/Source/R_Terminal_Error"],transform.position,0.3f,AudioManager.Instance.mixerInterfaceSFX);
			return;
		}
			
		if(SHGUIApp != "")
		{	
			// The key joins the scene file name, SecretNumber and "unlocked"; with SecretNumber 1
			// it is the scene name followed by "1unlocked".
			SaveManager.Instance.SetValue(LevelSetup.CurrentLevelInfo.SceneFileName + SecretNumber + "unlocked", true);
			AudioManager.Instance.PlayClip(AudioManager.AudioClips["SecretActivated"],null,0.3f,AudioManager.Instance.mixerInterfaceSFX,128,true);
			AudioManager.Instance.AudioFadeOutSubmasterChannel();
			
			allGameObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
			
			for(int i = 0; i < allGameObjects.Length; i++)
			{
				if(allGameObjects[i].name.Contains("R_Mus"))
				{
					AudioManager.Instance.FadeoutAndDestroy(allGameObjects[i],0.5f);
				}
				
			}
			
			
			TimeControl.forcedTimeScale = 0;
			LevelFlowControl.Instance.PrepareForRunningSHApp(true,true);
			view = SHGUI.current.LaunchAppByName(SHGUIApp);
			view.shouldCloseOnClick = false;
			
			if(hoverer != null)
			 hoverer.HoverAvailable(false);
			
			secretFound = true;
			
		}
	}
}
