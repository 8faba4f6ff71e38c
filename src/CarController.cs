using UnityEngine;

/// <summary>
/// The player's car. It moves itself by its speed while gas or brake is held; no physics is modelled.
/// </summary>
public class CarController : MonoBehaviour
{
	public float speed = 5f;

	// 1 forward, -1 back, 0 still.
	private float drive;

	public void Acceleration ()
	{
		drive = 1f;
	}

	public void Brake ()
	{
		drive = -1f;
	}

	public void GasBrakeRelease ()
	{
		drive = 0f;
	}

	void Update ()
	{
		transform.Translate (Vector3.right * drive * speed * Time.deltaTime);
	}
}
