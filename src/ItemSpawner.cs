using UnityEngine;

/// <summary>
/// What ComplexSpawner reads to place one kind of item: the mover is a child object that walks ahead
/// to find places, and Items are the prefabs.
/// </summary>
public class ItemSpawner : MonoBehaviour
{
	public GameObject mover;
	public string itemName;
	public int distance;
	public float itemsDurationOnEachSet;
	public float betweenEachItemSet;
	public float betweenItems;
	public GameObject[] Items;
}
