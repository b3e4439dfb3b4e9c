/*
 * Logs a startup banner line to the Unity console on Start.
 */
using UnityEngine;


public class ApplicationStartup : MonoBehaviour
{
	private void Start()
	{
		Debug.Log("=== Application Startup [Competition Game] ===");
	}
}
