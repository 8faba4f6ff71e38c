using UnityEngine;
using System.Collections;

public class SmoothFollow2D : MonoBehaviour
{
	private Transform target;
	[Space (3f)]
	public float startDelay = 0.03f;
						//screen position from which the target will normaly be displayed... 0.3,0.5 is left of screen, half way vertically. 
	public Vector2 position = new Vector2 (0.3f, 0.5f);
	//all hail the mighty Vector! Vector3 velocity is what the camera will reference when it smoothly moves... 
	private Vector3 velocity = Vector3.zero;

	IEnumerator Start ()
	{
		// The car is looked up only at the end of the first frame. Until then target is null and
		// Update does nothing.
		yield return new WaitForEndOfFrame ();
		target = FindObjectOfType<CarController> ().transform;
	}
		
	void Update ()
	{
		//if we've assigned a target (otherwise this throws a wobbly)
		if (target) {
			//cache the script argument (View port. We see the wide wolrd through our view port)
			var point = GetComponent<Camera> ().WorldToViewportPoint (target.position);
			//... and the script argument 
			var delta = target.position - GetComponent<Camera> ().ViewportToWorldPoint (new Vector3 (position.x, position.y, point.z));	
			//create a filled in Vector3 
			var destination = transform.position + delta;
			//...and slide us there. 
			transform.position = Vector3.SmoothDamp (transform.position, destination, ref velocity, 0);

		} //</if we have a target>
	}
}
