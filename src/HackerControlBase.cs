using UnityEngine;

/// <summary>
/// Empty base that HackerRoom derives from; it adds no behaviour of its own.
/// </summary>
public class HackerControlBase : MonoBehaviour
{
	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}
}
