/*
 * Holds only an inspector-assigned array of animal transforms and has no behaviour of its own.
 */
using UnityEngine;

public class AnimalSpawnController : MonoBehaviour {

	public Transform[] animals;
}
