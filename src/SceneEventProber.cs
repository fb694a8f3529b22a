/*
 * Logs scene loads, disabling and application quit to the console, and persists across scene
 * changes.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneEventProber : MonoBehaviour
{
    private void OnEnable()
    {
        // Passing the component keeps its whole GameObject alive across scene loads.
        DontDestroyOnLoad(this);
        // Subscribes to every scene load from now on; OnSceneLoaded logs the name of each loaded
        // scene.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Debug.Log("OnSceneLoaded: " + scene.name);
    }

    void OnDisable()
    {
        Debug.Log("ondisable");
    }

    private void OnApplicationQuit()
    {
        Debug.Log("onappquit");
    }
}
