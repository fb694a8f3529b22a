/*
 * A Unity component with no fields or behaviour beyond its default constructor.
 */
using UnityEngine;
using UnityEngine.Video;
public class XboxVideo : MonoBehaviour
{
	public XboxVideo() : base()
	{
	}
}
