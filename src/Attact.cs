/*
 * Unity component whose Start and Update hooks are both empty, so it does nothing.
 */
using UnityEngine;

public class Attact : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
