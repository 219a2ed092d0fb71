using UnityEngine;

public class splash : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// Loads the next scene after 3 seconds.
		Invoke("finish", 3);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void finish(){
		Application.LoadLevel(1);
		Debug.Log("bye");
	}
}
