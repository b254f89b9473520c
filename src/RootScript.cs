/*
 * Unity component whose only state is one public Transform reference.
 */
using UnityEngine;

public class RootScript : MonoBehaviour {
	
	/// <summary>
	/// Being public, Unity serializes it, so it can be assigned in the Inspector.
	/// </summary>
	public Transform root;
}
