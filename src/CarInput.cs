/*
 * Relays gas, brake and release input to the first CarController found in the scene, ignoring
 * input until that lookup runs 0.3 seconds after start.
 */
using UnityEngine;
using System.Collections;

public class CarInput : MonoBehaviour
{
	[HideInInspector]
	public CarController carController;

	private bool inputActivated;

	IEnumerator Start ()
	{
		yield return new WaitForSeconds (0.3f);
		carController = FindObjectOfType<CarController> ();
		inputActivated = true;
	}

	public void Gas ()
	{
		// Input arriving before activation is dropped, not queued.
		if (inputActivated)
			carController.Acceleration ();
	}

	public void Brake ()
	{
		if (inputActivated)
			carController.Brake ();
	}

	public void ReleaseGasBrake ()
	{
		if (inputActivated)
			carController.GasBrakeRelease ();
	}
}
