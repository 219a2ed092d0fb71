/*
 * Runs a draw-and-find memory game. On the creation screen, a mouse drag records a Path and leaves
 * a dot trail, and releasing the mouse spawns a pathFollower creature on that path. The camera
 * then pans to the find screen, where the player must press the newest creature. A correct press
 * shrinks every creature and pans back for another drawing. Pressing any other creature starts a
 * fail sequence that pops all creatures and restarts. currScreen, switchToScreen and
 * isUserDisabled gate what Update does each frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MouseTracker : MonoBehaviour {
	
	public AudioSource music1;
	public AudioSource music2;
	public AudioSource music3;
	public AudioSource music4;
	public AudioSource music5;
	public AudioSource music6;
	public AudioSource drawSFX;
	public AudioSource screenPanSFX;
	public AudioSource winSFX;
	public AudioSource loseSFX;
	public AudioSource pop1;
	public AudioSource pop2;
	public AudioSource pop3;

	private enum Screen {
		creation,find};
		
		Vector3 creatureScale = new Vector3(2.5F,2.5F,1);
		
		/// <summary>
		/// Set during pans and the fail sequence, this blocks new drawings and the win/fail check
		/// until a pan finishes or the fail reset runs.
		/// </summary>
		bool isUserDisabled = false;
		
		private bool fail = false;
		/// <summary>
		/// fail_index is the next creature to destroy, and frames_fail counts frames between pops.
		/// </summary>
		private int fail_index = 0;
		private int frames_fail = 0;
		
		private int maxLevelReached = 0;
		
		private Screen currScreen = Screen.creation;
		/// <summary>
		/// When switchToScreen differs from currScreen, a camera pan is in progress, and Update
		/// keeps lerping until they match.
		/// </summary>
		private Screen switchToScreen = Screen.creation;
		/// <summary>
		/// Pan progress from 0 to past 1, stepped by 0.1 each frame.
		/// </summary>
		float t = 0;
		
		bool isRecording = false;
		Path path;
		public GameObject dot;
		List<GameObject> dotTrail = new List<GameObject>();
		public pathFollower creaturePrefab;
		List<pathFollower> creatures = new List<pathFollower>();
		public Camera cam;
		
		public tutorialDecay tutorial1;
		public tutorialDecay tutorial2;

		void Start () {
			currScreen = switchToScreen = Screen.creation;
			cam.transform.position = new Vector3(17,0,-10);
		}
		
		void OnMouseDown () {
			
			// Drawing starts only on the creation screen while input is unlocked, so clicks during
			// find or a pan never create a path.
			if (currScreen == Screen.creation && !isUserDisabled){ 
				isRecording = true;
				drawSFX.Play();
				path = new Path();
			}

		}
		/// <summary>
		/// Only a drag that OnMouseDown started is finished here, so the path stops taking points
		/// before a creature is spawned to follow it at the current creatureScale.
		/// </summary>
		void OnMouseUp(){
			if (isRecording == false){
				return;
			}
			isRecording = false;
			path.doneAdding = true;
			drawSFX.Stop();
			
			creatures.Add(Instantiate(creaturePrefab) as pathFollower); 
			creatures[creatures.Count-1].path = path;
			creatures[creatures.Count-1].gameObject.transform.localScale = creatureScale;

			switchScreens();
		}
		
		void Update () {
			if (Input.GetKey(KeyCode.Escape)) {
				Application.Quit();
			}
			// Every 10th frame one creature is destroyed, cycling pop sounds. With 4 creatures,
			// indices 0 to 3 pop on frames 10 to 40 with pop1, pop2, pop3, pop1, and on frame 50
			// the reset branch runs. The return keeps every other check paused meanwhile.
			if (fail){ //fail screen
				frames_fail++;
				if (frames_fail == 10){
					frames_fail = 0;
					if (fail_index < creatures.Count){
						Destroy(creatures[fail_index].gameObject);
						if (fail_index%3==0){ 
							pop1.Stop();
							pop1.Play();
						}
						if (fail_index%3==1){ 
							pop2.Stop();
							pop2.Play();
						}
						if (fail_index%3==2){ 
							pop3.Stop();
							pop3.Play();
						}
						fail_index++;
					}
					else {
						creatures = new List<pathFollower>();
						// currScreen is still find here, so this queues the pan back to creation,
						// and the restored scale applies to the next creature.
						switchScreens();
						creatureScale = new Vector3(2.5F,2.5F,1);
						fail = false;
						isUserDisabled = false;
						fail_index = 0;
					}
				}
				return;
			}
			
			// The creation view sits at camera x 17 and the find view at x 0, so the pan direction
			// depends on which screen is being left.
			if (currScreen != switchToScreen){
				Vector3 from = new Vector3(17,0,-10);
				Vector3 to = new Vector3(0,0,-10);
				Vector3 A;
				Vector3 B;
				if (currScreen == Screen.find){
					A = to;
					B = from;
				}
				else {
					A = from;
					B = to;
				}
				t+=0.1F;
				if (t > 1){
					cam.transform.position = B;
					// Arriving at the find view clears the drawn trail, so only creatures show.
					if (B == to){ //reset dot trail
						for (int i = 0; i < dotTrail.Count; i++){
							Destroy(dotTrail[i]);
						}
						dotTrail = new List<GameObject>();
					}
					currScreen = switchToScreen;
					// Clears presses made during the pan so they are not judged as a pick.
					for (int i = 0; i < creatures.Count; i++){
						creatures[i].wasPressed = false;
					}
					isUserDisabled = false;
					t = 0;
				}
				else {
					cam.transform.position = Vector3.Lerp(A, B, t);
				}			
				return;						
			}
			
			if (isUserDisabled){
				return;
			}
			
			if (isRecording==false){ //check if user has selected right creature, fail or success
				if (creatures.Count >0){
					// The last list entry is the creature drawn most recently, which is the
					// correct pick.
					if (creatures[creatures.Count-1].wasPressed == true){
					
						// The tutorials fade on reaching a new best count, and on every win once
						// the best is 3 or more. For example, with a best of 1 and a count of 2,
						// the best becomes 2 and both fade.
						if (creatures.Count > maxLevelReached || maxLevelReached >= 3){ //improvement
							if (creatures.Count > maxLevelReached ){ //about to reach new level
								maxLevelReached = creatures.Count;
							}
							tutorial1.decay();
							tutorial2.decay();
						}
					
						winSFX.Play();
						creatures[creatures.Count-1].wasPressed = false;
						switchScreens();
						// The scale shrinks 10% per win: 2.5 becomes 2.25, then 2.025, and so on.
						// After 11 wins (about 0.785) it would drop below 0.8, so it is clamped
						// there.
						creatureScale *= 0.9F;
						if (creatureScale.x < 0.8){
							creatureScale = new Vector3(0.8F,0.8F, 0.5F);
						}
						for (int i = 0; i < creatures.Count; i++){
							creatures[i].gameObject.transform.localScale = creatureScale;
						}
						
					}
					else { //is wrong creature
						// If no creature is pressed, nothing happens and the player keeps looking.
						for (int i = 0; i < creatures.Count; i++){
							if (creatures[i].wasPressed == true){
								isUserDisabled = true;
								fail = true;
							}
						}
					}
				}
			}
			else { //is recording
				//do drawing
				Vector3 mousePos = Input.mousePosition;
				mousePos = cam.ScreenToWorldPoint(mousePos);
				// Flattening z keeps every path point on the same plane as the dots.
				mousePos.z = 0;
				
				path.add(mousePos);
				// One dot is placed per frame while drawing, so faster strokes leave sparser
				// trails.
				dotTrail.Add(Instantiate(dot) as GameObject); 
				dotTrail[dotTrail.Count-1].transform.position = mousePos;
				
			}
			
		}
		
		/// <summary>
		/// Input stays locked until Update completes the pan. Music is chosen from the creature
		/// count at the moment of switching.
		/// </summary>
		void switchScreens(){
			screenPanSFX.Play();
			updateMusic();
			isUserDisabled = true;
			if (currScreen == Screen.find){
				switchToScreen = Screen.creation;
			}		
			else if (currScreen == Screen.creation){
				switchToScreen = Screen.find;
			}		
		}
		
		void updateMusic(){
			int numCreatures = creatures.Count;
			
			// The count bands are 0–1, 2–3, 4–6, 7–9, 10–14 and 15 or more, and each band leaves
			// exactly one track audible.
			if (numCreatures == 0 || numCreatures == 1){
				music1.volume = 1;
				music2.volume = 0;
				music3.volume = 0;
				music4.volume = 0;
				music5.volume = 0;
				music6.volume = 0;
			}
			if (numCreatures == 2 || numCreatures == 3){
				music1.volume = 0;
				music2.volume = 1;
				music3.volume = 0;
				music4.volume = 0;
				music5.volume = 0;
				music6.volume = 0;
			}
			if (numCreatures == 4 || numCreatures == 5 || numCreatures == 6){
				music1.volume = 0;
				music2.volume = 0;
				music3.volume = 1;
				music4.volume = 0;
				music5.volume = 0;
				music6.volume = 0;
			}
			if (numCreatures == 7 || numCreatures == 8 || numCreatures == 9){
				music1.volume = 0;
				music2.volume = 0;
				music3.volume = 0;
				music4.volume = 1;
				music5.volume = 0;
				music6.volume = 0;
			}
			if (numCreatures > 9 && numCreatures < 15){
				music1.volume = 0;
				music2.volume = 0;
				music3.volume = 0;
				music4.volume = 0;
				music5.volume = 1;
				music6.volume = 0;
			}
			if (numCreatures > 14){
				music1.volume = 0;
				music2.volume = 0;
				music3.volume = 0;
				music4.volume = 0;
				music5.volume = 0;
				music6.volume = 1;
			}
		
		}

}

/// <summary>
/// Stores drawn points and keeps their bounding box, center and size current as points are added.
/// </summary>
public class Path{
	List<Vector3> list;
	
	public Vector3 center;
	
	public bool doneAdding;
	
	public Vector3 min;
	public Vector3 max;
	
	public Vector3 size;

	public Path(){
		 list = new List<Vector3>();
	}
	public void add(Vector3 v){//add point, update min, max, center
		list.Add(v);
		// The first point seeds the box, and size keeps its previous value until a second point
		// arrives.
		if (list.Count == 1){
			max = min = center = v;
			return;
		}
		if (v.x > max.x){
			max.x = v.x;
		}
		if (v.x < min.x){
			min.x = v.x;
		}
		if (v.y > max.y){
			max.y = v.y;
		}
		if (v.y < min.y){
			min.y = v.y;
		}
		if (v.z > max.z){
			max.z = v.z;
		}
		if (v.z < min.z){
			min.z = v.z;
		}
		// center is the box midpoint, not the average of the points.
		center = (min+max)/2;
		size = max-min;
	}
	
	public Vector3 at(int i){
		return list[i];
	}
	
	public int length(){
		return list.Count;
	}
	
	/// <summary>
	/// A single factor fits the shape inside the new box while keeping its aspect ratio. For old
	/// 4×2 into new 2×2, the factor is min(0.5, 1) = 0.5, giving a 2×1 shape centered in the box.
	/// An axis with zero extent contributes factor 1, and z is never scaled.
	/// </summary>
	public void transformUsingBoundries(Vector3 newMin, Vector3 newMax){
		//scale is centered at the center of the new box defined by newMin and newMax
		Vector3 newCenter = (newMax + newMin)/2; 
		
		Vector3 oldDim = max - min;
		Vector3 newDim = newMax - newMin;
		
		float maxflairx = 1; //not to exceed points
		if (oldDim.x != 0){
			maxflairx = newDim.x/oldDim.x;  
		}
		float maxflairy = 1;
		if (oldDim.y != 0){
			maxflairy = newDim.y/oldDim.y;  
		}
		float scale = Mathf.Min(maxflairx, maxflairy);
		
		Vector3 s = new Vector3(scale,scale, 1);
		
		Matrix4x4 matrix = Matrix4x4.Scale(s);
		
		for (int i = 0; i < list.Count; i++){
			list[i] -= center;
			
			list[i] = matrix.MultiplyPoint(list[i]);
			
			list[i] += newCenter;
		}
		
		// min and max become the target box itself, not the scaled shape's actual extent.
		center = newCenter;
		min = newMin;
		max = newMax;
		size = max-min;
		
	}
	
	/// <summary>
	/// Points are scaled about the current center and then shifted, and min and max get the same
	/// transform so the box stays in step.
	/// </summary>
	public void translateAndScale(Vector3 translate, Vector3 scale){
		
		Matrix4x4 matrix = Matrix4x4.Scale(scale);
		
		for (int i = 0; i < list.Count; i++){
			list[i] -= center;
			
			list[i] = matrix.MultiplyPoint(list[i]);
			list[i] += center + translate; //add location to translate to
		}
		
		min -= center;
			
		min = matrix.MultiplyPoint(min);
		min += center + translate; //add location to translate to	
		
		max -= center;
			
		max = matrix.MultiplyPoint(max);
		max = max + center + translate;
		
		center = (min+max)/2; //change center
		size = max-min; //change size
	}

}
