using UnityEngine;

public class Notifuer : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void press()
	{
		print("press");
	}
}
