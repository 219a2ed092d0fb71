/*
 * A plain stand-in for the Unity engine (its old 4.x API), which no registry serves. It holds only
 * the members that the game's scripts and the host call: the vector math, the scene's objects and
 * the frame loop that the engine runs. Nothing is drawn or heard; there is no physics.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

public struct Vector2 {
	public float x;
	public float y;

	public Vector2(float x, float y){
		this.x = x;
		this.y = y;
	}
}

public struct Vector3 {
	public float x;
	public float y;
	public float z;

	public Vector3(float x, float y, float z){
		this.x = x;
		this.y = y;
		this.z = z;
	}
	public static Vector3 operator +(Vector3 a, Vector3 b){
		return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	}
	public static Vector3 operator -(Vector3 a, Vector3 b){
		return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}
	public static Vector3 operator *(Vector3 a, float f){
		return new Vector3(a.x * f, a.y * f, a.z * f);
	}
	public static Vector3 operator /(Vector3 a, float f){
		return new Vector3(a.x / f, a.y / f, a.z / f);
	}
	public static bool operator ==(Vector3 a, Vector3 b){
		return a.x == b.x && a.y == b.y && a.z == b.z;
	}
	public static bool operator !=(Vector3 a, Vector3 b){
		return !(a == b);
	}
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t){
		return a + (b - a) * t;
	}
}

public struct Vector4 {
	public float x;
	public float y;
	public float z;
	public float w;

	public Vector4(float x, float y, float z, float w){
		this.x = x;
		this.y = y;
		this.z = z;
		this.w = w;
	}
}

public struct Color {
	public float r;
	public float g;
	public float b;
	public float a;

	public static implicit operator Vector4(Color c){
		return new Vector4(c.r, c.g, c.b, c.a);
	}
	public static implicit operator Color(Vector4 v){
		Color c;
		c.r = v.x;
		c.g = v.y;
		c.b = v.z;
		c.a = v.w;
		return c;
	}
}

public struct Matrix4x4 {
	float[,] m;

	public static Matrix4x4 Scale(Vector3 v){
		Matrix4x4 s;
		s.m = new float[,] {{v.x, 0, 0, 0}, {0, v.y, 0, 0}, {0, 0, v.z, 0}, {0, 0, 0, 1}};
		return s;
	}
	public Vector3 MultiplyPoint(Vector3 p){
		float[] r = new float[4];
		for (int i = 0; i < 4; i++){
			r[i] = m[i,0] * p.x + m[i,1] * p.y + m[i,2] * p.z + m[i,3];
		}
		return new Vector3(r[0], r[1], r[2]) / r[3];
	}
}

public static class Mathf {
	public static float Min(float a, float b){
		return a < b ? a : b;
	}
}

public static class Random {
	static System.Random random = new System.Random();

	public static float Range(float min, float max){
		return min + (float)random.NextDouble() * (max - min);
	}
}

public enum KeyCode {
	Escape};

/// <summary>
/// Set by the host.
/// </summary>
public static class Input {
	public static Vector3 mousePosition;
	public static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();

	public static bool GetKey(KeyCode key){
		return keysHeld.Contains(key);
	}
}

/// <summary>
/// Read by the host, which loads the level or quits after the frame, as the engine does.
/// </summary>
public static class Application {
	public static int loadedLevel;
	public static bool isLoadingLevel;
	public static bool quitting;

	public static void LoadLevel(int level){
		loadedLevel = level;
		isLoadingLevel = true;
	}
	public static void Quit(){
		quitting = true;
	}
}

public static class Debug {
	public static void Log(object message){
		Console.WriteLine(message);
	}
}

public class Object {
	public string name;

	/// <summary>
	/// Clones the whole GameObject with a copy of each component; the clone is new and not yet
	/// started.
	/// </summary>
	public static Object Instantiate(Object original){
		Component component = original as Component;
		GameObject source = component != null ? component.gameObject : (GameObject)original;
		GameObject clone = new GameObject(source.name);
		clone.transform = (Transform)source.transform.MemberwiseClone();
		foreach (Component c in source.components){
			Component copy = (Component)c.MemberwiseClone();
			copy.gameObject = clone;
			clone.components.Add(copy);
		}
		if (component == null){
			return clone;
		}
		return clone.components[source.components.IndexOf(component)];
	}
	public static void Destroy(Object obj){
		Engine.scene.Remove(obj as GameObject);
	}
}

public class GameObject : Object {
	public Transform transform = new Transform();
	internal List<Component> components = new List<Component>();

	public GameObject(string name){
		this.name = name;
		Engine.scene.Add(this);
	}
	public T AddComponent<T>() where T : Component, new(){
		T c = new T();
		c.gameObject = this;
		components.Add(c);
		return c;
	}
	public T GetComponent<T>() where T : Component {
		foreach (Component c in components){
			if (c is T){
				return (T)c;
			}
		}
		return null;
	}
}

public class Transform : Object {
	public Vector3 position;
	public Vector3 localScale = new Vector3(1, 1, 1);
}

public class Component : Object {
	public GameObject gameObject;

	public Transform transform {
		get { return gameObject.transform; }
	}
	public Renderer renderer {
		get { return GetComponent<Renderer>(); }
	}
	public AudioSource audio {
		get { return GetComponent<AudioSource>(); }
	}
	public T GetComponent<T>() where T : Component {
		return gameObject.GetComponent<T>();
	}
}

public class MonoBehaviour : Component {
	public void Invoke(string methodName, float time){
		Engine.invokes.Add(Tuple.Create(this, methodName, Engine.time + time));
	}
}

public class Material {
	public Color color = new Vector4(1, 1, 1, 1);
}

public class Renderer : Component {
	public bool enabled = true;
	public Material material = new Material();
}

public class TrailRenderer : Renderer {
	public float startWidth;
}

public class AudioSource : Component {
	public float volume = 1;

	public void Play(){
		Console.WriteLine("sound " + gameObject.name);
	}
	public void Stop(){
	}
}

/// <summary>
/// An orthographic camera on a 1600 x 900 pixel screen, 100 pixels a world unit, origin bottom left.
/// </summary>
public class Camera : Component {
	public Vector3 ScreenToWorldPoint(Vector3 p){
		Vector3 c = transform.position;
		return new Vector3(c.x + (p.x - 800) / 100, c.y + (p.y - 450) / 100, c.z + p.z);
	}
	public Vector3 WorldToScreenPoint(Vector3 p){
		Vector3 c = transform.position;
		return new Vector3((p.x - c.x) * 100 + 800, (p.y - c.y) * 100 + 450, p.z - c.z);
	}
}

/// <summary>
/// The engine's frame loop, which the host drives: the scene, the clock, the messages and the mouse.
/// </summary>
public static class Engine {
	public static List<GameObject> scene = new List<GameObject>();
	internal static List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
	static HashSet<Component> started = new HashSet<Component>();
	static GameObject pressed;
	static int frames;

	public static float time {
		get { return frames / 60f; }
	}

	/// <summary>
	/// Start once before the first Update, then Update, then the due Invokes; the clock moves 1/60 s.
	/// </summary>
	public static void Frame(){
		List<Component> live = new List<Component>();
		foreach (GameObject g in scene){
			live.AddRange(g.components);
		}
		foreach (Component c in live){
			if (started.Add(c)){
				send(c, "Start");
			}
		}
		foreach (Component c in live){
			if (scene.Contains(c.gameObject)){
				send(c, "Update");
			}
		}
		foreach (Tuple<MonoBehaviour, string, float> i in invokes.ToArray()){
			if (i.Item3 <= time){
				invokes.Remove(i);
				if (scene.Contains(i.Item1.gameObject)){
					send(i.Item1, i.Item2);
				}
			}
		}
		frames++;
	}

	/// <summary>
	/// Sends OnMouseDown to the newest object whose box, localScale around position as a unit quad's
	/// collider, holds the mouse; the release goes to the same object.
	/// </summary>
	public static void MouseDown(){
		Vector3 p = Input.mousePosition;
		pressed = null;
		foreach (GameObject g in scene){
			if (g.GetComponent<Camera>() != null){
				p = g.GetComponent<Camera>().ScreenToWorldPoint(p);
			}
		}
		foreach (GameObject g in scene){
			Transform t = g.transform;
			if (Math.Abs(p.x - t.position.x) <= t.localScale.x / 2 && Math.Abs(p.y - t.position.y) <= t.localScale.y / 2){
				pressed = g;
			}
		}
		sendAll(pressed, "OnMouseDown");
	}
	public static void MouseUp(){
		sendAll(pressed, "OnMouseUp");
		pressed = null;
	}

	static void sendAll(GameObject g, string message){
		if (g != null && scene.Contains(g)){
			foreach (Component c in g.components.ToArray()){
				send(c, message);
			}
		}
	}
	static void send(Component c, string message){
		MethodInfo m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (m != null){
			m.Invoke(c, null);
		}
	}
}

}
