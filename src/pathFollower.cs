/*
 * Moves the object back and forth along a Path, one point every two frames. When the path reports
 * it is finished, the path is rescaled once at random, moved to a random center inside a 16 by 9
 * area around the origin, and the object is shown.
 */
using UnityEngine;

public class pathFollower : MonoBehaviour {

	private TrailRenderer trail;
	private bool forward = true;
	public bool wasPressed;
	public Path path;
	private int i;
	private int t;

	private bool scaled;
	// Use this for initialization
	void Start () {
		trail = gameObject.GetComponent<TrailRenderer>();
		renderer.enabled = false;

	}

	void OnMouseDown () {
		wasPressed = true;
		audio.Play ();
	}

	// Update is called once per frame
	void Update () {
		trail.startWidth = transform.localScale.x;

		if(!scaled && path != null && path.doneAdding) {
			scaled = true;
			float width = 16f;
			float height = 9f;
			Vector3 bottomLeftScreen = new Vector3(-width / 2, -height / 2, 0);
			Vector3 topRightScreen = new Vector3(width / 2, height / 2, 0);
			float scale = Random.Range (0.5f, 1.3f);
			Vector2 newSize = new Vector2(path.size.x * scale, path.size.y * scale);

			float maxX = topRightScreen.x - newSize.x/2;
			float maxY = topRightScreen.y - newSize.y/2;
			float minX = bottomLeftScreen.x + newSize.x/2;
			float minY = bottomLeftScreen.y + newSize.y/2;

			// For a path 4 wide at scale 1, x is picked between -6 and 6, so the whole path stays
			// inside the area.
			Vector3 newCenter = new Vector3(Random.Range(minX, maxX), Random.Range (minY, maxY), 0);
			path.translateAndScale(newCenter - path.center, new Vector3(scale, scale, 1));
			renderer.enabled = true;
		}
		transform.position = path.at (i);
		t++;
		if (t == 2){
			if (forward) {
				i++;
			} else {
				i--;
			}
			t = 0;
		}
		// Clamps to the last point and turns back.
		if (i >= path.length() - 1) {
			i = path.length() - 1;
			forward = false;
		}
		if (i < 0) {
			i = 0;
			forward = true;
		}
	}
}
