/*
 * Declares an achievement type that passes only its key to the base, plus an empty component.
 */
using UnityEngine;

public class OriginAchievement : SystemAchievement
{
	public OriginAchievement(string key, System.Xml.Linq.XElement xe) : base(key)
    {
	}
}
public class OriginSDK : MonoBehaviour
{
}
