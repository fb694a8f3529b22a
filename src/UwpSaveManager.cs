using UnityEngine;
using UnityEngine.SceneManagement;

#if UNITY_WSA
using Windows.Storage;
#endif

public class UwpSaveManager : SaveManager
{

}
