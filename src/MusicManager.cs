/*
 * Declares music settings (a Tracks clip array, master and fade volumes and an AudioSource) plus
 * static state shared by all instances, with currentTrack starting at -1 and fadingOut at false.
 */
using UnityEngine;


public class MusicManager : MonoBehaviour {

	private static MusicManager THIS;

    public AudioClip[] Tracks;
	private static int currentTrack = -1;

    public float MasterMusicVolume;

    public AudioSource source;
	private static bool fadingOut = false;

	// Update is called once per frame
	void Update () {
		
	}

	public static void PlayTrack(int TrackNum){
	}
	private void Init(){
	}

    public float fadeVolume = 1.0f;
}
