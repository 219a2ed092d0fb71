/*
 * The start of the game: does the part of the engine and of the game's two scenes. Level 0 holds the
 * splash; level 1 is built as its scene sets it up. Each line of standard input is a command that
 * feeds the mouse or the keys and runs frames; after each, one line tells what a player would see.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class Program {
	public static MouseTracker tracker;

	public static void Main(){
		load(0);
		string line;
		while (!Application.quitting && (line = Console.ReadLine()) != null){
			if (command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries))){
				Console.WriteLine(status());
			}
			else {
				Console.WriteLine("commands: press X Y [X Y ...] | wait N | esc");
			}
		}
	}

	/// <summary>
	/// Clears the scene and builds the level, as the engine loads a scene.
	/// </summary>
	public static void load(int level){
		Engine.scene.Clear();
		Application.loadedLevel = level;
		Application.isLoadingLevel = false;
		if (level == 0){
			new GameObject("splash").AddComponent<splash>();
			return;
		}
		Camera cam = new GameObject("camera").AddComponent<Camera>();
		cam.transform.position = new Vector3(17, 0, -10);
		GameObject background = new GameObject("background");
		background.transform.position = new Vector3(17, 0, 0);
		background.transform.localScale = new Vector3(16, 9, 1);
		tracker = background.AddComponent<MouseTracker>();
		tracker.cam = cam;
		foreach (FieldInfo field in typeof(MouseTracker).GetFields()){
			if (field.FieldType == typeof(AudioSource)){
				AudioSource sound = new GameObject(field.Name).AddComponent<AudioSource>();
				if (field.Name.StartsWith("music") && field.Name != "music1"){
					sound.volume = 0;
				}
				field.SetValue(tracker, sound);
			}
		}
		tracker.tutorial1 = hint("tutorial1");
		tracker.tutorial2 = hint("tutorial2");
		tracker.dot = prefab("dot");
		GameObject creature = prefab("creature");
		creature.AddComponent<Renderer>();
		creature.AddComponent<TrailRenderer>();
		creature.AddComponent<AudioSource>();
		tracker.creaturePrefab = creature.AddComponent<pathFollower>();
	}

	static tutorialDecay hint(string name){
		GameObject g = new GameObject(name);
		g.AddComponent<Renderer>();
		return g.AddComponent<tutorialDecay>();
	}

	// Prefabs are kept out of the frame loop.
	static GameObject prefab(string name){
		GameObject g = new GameObject(name);
		Engine.scene.Remove(g);
		return g;
	}

	public static void frame(){
		Engine.Frame();
		if (Application.isLoadingLevel){
			load(Application.loadedLevel);
		}
	}

	/// <summary>
	/// Runs one command: "press X Y [X Y ...]" in screen pixels, "wait N" frames or "esc"; false for
	/// any other line.
	/// </summary>
	public static bool command(string[] words){
		if (words.Length == 1 && words[0] == "esc"){
			Input.keysHeld.Add(KeyCode.Escape);
			frame();
			Input.keysHeld.Clear();
			return true;
		}
		int frames;
		if (words.Length == 2 && words[0] == "wait" && int.TryParse(words[1], out frames)){
			for (int i = 0; i < frames; i++){
				frame();
			}
			return true;
		}
		if (words.Length < 3 || words.Length % 2 == 0 || words[0] != "press"){
			return false;
		}
		List<Vector3> points = new List<Vector3>();
		for (int i = 1; i < words.Length; i += 2){
			float x, y;
			if (!float.TryParse(words[i], out x) || !float.TryParse(words[i + 1], out y)){
				return false;
			}
			points.Add(new Vector3(x, y, 0));
		}
		for (int i = 0; i < points.Count; i++){
			Input.mousePosition = points[i];
			if (i == 0){
				Engine.MouseDown();
			}
			frame();
		}
		Engine.MouseUp();
		frame();
		return true;
	}

	public static string status(){
		string s = "level " + Application.loadedLevel;
		if (Application.loadedLevel == 0){
			return s;
		}
		float x = tracker.cam.transform.position.x;
		s += " | " + (x == 17 ? "creation" : x == 0 ? "find" : "panning") + " screen, camera x " + x.ToString("0.00");
		AudioSource[] music = {tracker.music1, tracker.music2, tracker.music3, tracker.music4, tracker.music5, tracker.music6};
		for (int i = 0; i < music.Length; i++){
			if (music[i].volume > 0){
				s += " | music " + (i + 1);
			}
		}
		s += " | hints " + tracker.tutorial1.renderer.material.color.a.ToString("0.00") + " " + tracker.tutorial2.renderer.material.color.a.ToString("0.00") + " | creatures";
		foreach (pathFollower c in creatures()){
			Vector3 p = tracker.cam.WorldToScreenPoint(c.transform.position);
			s += " (" + Math.Round(p.x) + "," + Math.Round(p.y) + ") " + (c.renderer.enabled ? "shown" : "hidden");
		}
		return s;
	}

	/// <summary>
	/// The live creatures, oldest first.
	/// </summary>
	public static List<pathFollower> creatures(){
		List<pathFollower> list = new List<pathFollower>();
		foreach (GameObject g in Engine.scene){
			if (g.GetComponent<pathFollower>() != null){
				list.Add(g.GetComponent<pathFollower>());
			}
		}
		return list;
	}
}
