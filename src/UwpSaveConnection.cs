using UnityEngine;
using UnityEngine.SceneManagement;

#if UNITY_WSA
using Windows.Storage;
#endif

public class UwpSaveConnection
{
	string[] bufferNames = new string[4] { "BooleanData", "IntData", "FloatData", "StringData" };

	const string c_saveContainerName = "SuperContainer";
	const string c_saveContainerDisplayName = "Game Save";
	static public bool saveSystemInitialized;
}
