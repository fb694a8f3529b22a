/*
 * An empty Unity component with only a default constructor and no behaviour.
 */
using UnityEngine;
public class SecurityCamera : MonoBehaviour
{
	public SecurityCamera() : base()
	{
	}
}
