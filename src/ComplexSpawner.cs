using UnityEngine;

/// <summary>
/// Places fuel and coin pickups on the ground ahead of each spawner's mover, and clears them again.
/// </summary>
public class ComplexSpawner : MonoBehaviour
{
	public GameObject CoinSpawner;
	public GameObject FuelSpawner;

	private int stepInSet;
	private int setLength;
	private int id;

	void Start ()
	{
			
	}

	public void GenerateItems ()
	{
		// Fuel keeps a fixed set size and gap. Coins vary both, and run twice from the same start
		// point.
		RandomSpawn (FuelSpawner.GetComponent<ItemSpawner> (),false, false);
		RandomSpawn (CoinSpawner.GetComponent<ItemSpawner> (),true, true);
		RandomSpawn (CoinSpawner.GetComponent<ItemSpawner> (),true, true);
	}

	public void RemoveItems ()
	{
		RemoveChilds (FuelSpawner.transform, FuelSpawner.GetComponent<ItemSpawner> ().mover.name);
		RemoveChilds (CoinSpawner.transform, CoinSpawner.GetComponent<ItemSpawner> ().mover.name);
	}

	void RandomSpawn (ItemSpawner script, bool randomizeDist, bool randomizeCount)
	{
		// Each call makes a new group object under the spawner, so RemoveItems can clear it.
		GameObject parent = new GameObject (script.itemName);
		parent.transform.parent = script.transform;

		Vector3 defPos = script.mover.transform.position;

		for (int x = 0; x < script.distance; x++) {
			// stepInSet and id are fields, so the gap pattern and name numbering carry across calls.
			// With setLength = 3, the gaps go small, small, big, small, small, small, big.
			stepInSet++;
			setLength = (int)Mathf.Floor (script.itemsDurationOnEachSet);
			if (randomizeCount)
				setLength = Random.Range (1, 4);

			if (stepInSet >= setLength + 1)
				stepInSet = 0;

			if (stepInSet >= setLength) {
				if (randomizeDist)
					script.mover.transform.Translate (Vector3.right * Random.Range (script.betweenEachItemSet - 0.5f, script.betweenEachItemSet + 2f));
				else
					script.mover.transform.Translate (Vector3.right * script.betweenEachItemSet);
			} else {
				script.mover.transform.Translate (Vector3.right * script.betweenItems);
			}

			// An item is placed only where a ray cast 430 units straight down hits a collider. It
			// sits 1 unit above the hit point.
			RaycastHit2D hit = Physics2D.Raycast (script.mover.transform.position, -Vector2.up, 430f);

			if (hit.collider != null) {
				GameObject obj;
				if (script.Items.Length > 1) {
					obj = Instantiate (script.Items [(int)Mathf.Floor (Random.Range (0, script.Items.Length - 0.9f))], new Vector2 (hit.point.x, hit.point.y + 1f), Quaternion.identity);
				} else {
					obj = Instantiate (script.Items [0], new Vector2 (hit.point.x, hit.point.y + 1f), Quaternion.identity);
				}
				id++;
				obj.transform.parent = parent.transform;
				obj.name = script.itemName + " " + id;
			}
		}

		// Putting the mover back lets the next call start from the same point.
		script.mover.transform.position = defPos;
	}

	void RemoveChilds (Transform parent, string moverName)//Si no quieres que elimine ciertos hijos añade una condición ahi, la idea es usar un nombre de objeto cualquiera. Ese nombre cualquiera es moverName.
	{
		// The children are copied out first because DestroyImmediate removes them at once, which
		// would shift GetChild indexes mid-loop.
		GameObject[] items = new GameObject[parent.childCount];//Array que guardará una lista de gameobjects hijos del padre

		//Recorremos el array y agregamos los hijos del padre a la lista
		for (int x = 0; x < items.Length; x++) {
			items [x] = parent.GetChild (x).gameObject;
		}

		//Por cada hijo en la lista, si este hijo no es el objeto que mueve el spawner para encontrar posiciones, lo eliminamos inmediatamente.
		foreach (GameObject curChild in items) {
			if (curChild.name != moverName) {
				DestroyImmediate (curChild);
			}
		}
	}
}
