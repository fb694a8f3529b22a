/*
 * Holds static sign-in and offline flags; SetIntegerStats has an empty body.
 */
using UnityEngine;

public class XboxLiveScript : MonoBehaviour
{

	public void SetIntegerStats(string id, int val)
	{
	}


	public static XboxLiveScript instance;
	public static bool UserSignedIn = false;
	public static bool UserOffline = false;
}
