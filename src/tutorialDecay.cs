using UnityEngine;

public class tutorialDecay : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Each call keeps 40% of the alpha, so the hint fades progressively and never reaches zero.
	/// </summary>
	public void decay(){
		Vector4 c;
		c = renderer.material.color;
		c.w *= 0.4F;
		renderer.material.color = c;
	}
}
