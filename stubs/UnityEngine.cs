// A plain stand-in for the Unity engine, a host program not rebuilt here: what src/ calls, and what the
// example needs to play the host. The game is flat and seen along +z: rotations turn about z.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using static System.Math;

namespace UnityEngine {

public enum KeyCode { Mouse0, Escape, D, G }

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero => new Vector3(0, 0, 0);
	public static Vector3 one => new Vector3(1, 1, 1);
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
	public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
	public static float Distance(Vector3 a, Vector3 b) { var d = a - b; return (float)Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
}

public struct Quaternion {
	public float angle;
	public static Quaternion identity => new Quaternion();
	/// <summary>
	/// The x and y angles are dropped and only z is kept, whereas Unity builds a full three-axis
	/// rotation.
	/// </summary>
	public static Quaternion Euler(float x, float y, float z) => new Quaternion { angle = z };
	public static Vector3 operator *(Quaternion q, Vector3 v) {
		double a = q.angle * PI / 180;
		return new Vector3((float)(v.x * Cos(a) - v.y * Sin(a)), (float)(v.x * Sin(a) + v.y * Cos(a)), v.z);
	}
}

public struct Color { public float a; }
public struct Ray { public Vector3 origin; }
public struct RaycastHit { public Collider collider; }
public class Collision { public Collider collider; }
public class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
public static class SleepTimeout { public const int NeverSleep = -1; }
public static class Mathf { public static int RoundToInt(float f) => (int)Round(f); }

public class Object {
	public string name;

	public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
		var g = original.Copy();
		g.name += "(Clone)";
		g.transform.position = position;
		g.transform.rotation = rotation;
		return g;
	}

	/// <summary>
	/// With no delay the object goes at once, whereas Unity destroys it only after the current
	/// frame's updates.
	/// </summary>
	public static void Destroy(Object obj, float t = 0) {
		if (t > 0) Engine.Later(null, t, -1, () => Destroy(obj));
		else if (obj is Component c) c.gameObject.components.Remove(c);
		else if (obj is GameObject g) g.Remove();
	}

	/// <summary>
	/// The target is cast to GameObject, so passing a component throws here, whereas Unity keeps
	/// that component's whole GameObject.
	/// </summary>
	public static void DontDestroyOnLoad(Object target) { ((GameObject)target).kept = true; }
}

public class GameObject : Object {
	public static List<GameObject> all = new List<GameObject>();
	public string tag = "Untagged";
	public List<Component> components = new List<Component>();
	public Transform transform;
	public bool activeSelf = true;
	internal bool kept, destroyed;

	public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); all.Add(this); }
	public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
	public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
	/// <summary>
	/// Only the flag changes here; Unity also sends OnEnable and OnDisable.
	/// </summary>
	public void SetActive(bool value) { activeSelf = value; }
	public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

	// The host's: takes a template out of the scene, to be instantiated as a prefab.
	public GameObject Prefab() { foreach (var g in Tree()) all.Remove(g); return this; }
	internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(t => t.gameObject.Tree()).Prepend(this);

	internal void Remove() {
		foreach (var g in Tree()) { g.destroyed = true; all.Remove(g); }
		transform.parent?.children.Remove(transform);
	}

	internal GameObject Copy() {
		var g = new GameObject(name) { tag = tag, activeSelf = activeSelf };
		g.components = components.Select(c => c.Clone(g)).ToList();
		g.transform = g.GetComponent<Transform>();
		foreach (var t in transform.children) t.gameObject.Copy().transform.SetParent(g.transform);
		return g;
	}
}

public class Component : Object {
	public GameObject gameObject;
	public Transform transform => gameObject.transform;
	public new string name => gameObject.name;
	public string tag => gameObject.tag;
	public Collider collider => GetComponent<Collider>();
	public Renderer renderer => GetComponent<Renderer>();
	public AudioSource audio => GetComponent<AudioSource>();
	public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	internal bool alive => !gameObject.destroyed && gameObject.components.Contains(this);
	internal virtual Component Clone(GameObject g) { var c = (Component)MemberwiseClone(); c.gameObject = g; return c; }
}

public class Transform : Component {
	public Transform parent;
	public List<Transform> children = new List<Transform>();
	public Vector3 localPosition, localScale = Vector3.one;
	public Quaternion rotation;

	public Vector3 position {
		get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
		set => localPosition = parent == null ? value : Quaternion.Euler(0, 0, -parent.rotation.angle) * (value - parent.position);
	}

	// The host's: keeps the local position.
	public void SetParent(Transform p) { parent = p; p.children.Add(this); }
	public Transform GetChild(int index) => children[index];
	public void Translate(Vector3 translation) { position = position + rotation * translation; }
	internal override Component Clone(GameObject g) { var t = (Transform)base.Clone(g); t.parent = null; t.children = new List<Transform>(); return t; }
}

public class Collider : Component {
	public Vector3 size = Vector3.one;
	public bool isTrigger, enabled = true;
	internal Vector3 half { get { var s = transform.rotation * size; return new Vector3(Abs(s.x), Abs(s.y), Abs(s.z)) * 0.5f; } }
}

public class Rigidbody : Component { }
public class TextMesh : Component { public string text; }
public class Texture : Object { public Texture(string name) { this.name = name; } }
public class Material { public Texture mainTexture; public Color color = new Color { a = 1 }; }

public class Renderer : Component {
	public bool enabled = true;
	public Material material = new Material();
	internal bool visible;
	internal override Component Clone(GameObject g) { var r = (Renderer)base.Clone(g); r.material = new Material { mainTexture = material.mainTexture, color = material.color }; return r; }
}

public class AudioClip : Object {
	public float length;
	public AudioClip(string name, float length) { this.name = name; this.length = length; }
}

public class AudioSource : Component {
	float until;
	public bool isPlaying => Time.time < until;
	/// <summary>
	/// The volume can be set but not read back, whereas Unity's property also has a getter.
	/// </summary>
	public float volume { set { Engine.Report("volume", name + " " + value); } }
	public void PlayOneShot(AudioClip clip) { until = Time.time + clip.length; Engine.Report("sound", clip.name); }
}

public class Camera : Component {
	public float orthographicSize = 5.68f;
	public static Camera main => GameObject.all.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault();
	float unit => orthographicSize * 2 / Screen.height;
	Vector3 centre => new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
	public Ray ScreenPointToRay(Vector3 p) => new Ray { origin = transform.position + (p - centre) * unit };
	public Vector3 WorldToScreenPoint(Vector3 p) => (p - transform.position) * (1 / unit) + centre;
}

public class MonoBehaviour : Component {
	internal bool started;

	public static void print(object message) { Engine.Report("print", message); }
	public void Invoke(string methodName, float time) { Engine.Later(this, time, -1, () => Call(methodName)); }
	public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Later(this, time, repeatRate, () => Call(methodName)); }
	public void StartCoroutine(string methodName) { Step((IEnumerator)Call(methodName)); }
	void Step(IEnumerator routine) { if (routine.MoveNext()) Engine.Later(this, (routine.Current as WaitForSeconds)?.seconds ?? 0, -1, () => Step(routine)); }

	// A message, as Unity sends it: to the method of that name, public or not, if there is one.
	internal object Call(string methodName, object arg = null) {
		var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		var p = m?.GetParameters();
		return m?.Invoke(this, p.Length == 0 ? null : new[] { arg is IConvertible ? Convert.ChangeType(arg, p[0].ParameterType) : arg });
	}

	internal static void Send(GameObject g, string methodName, object arg = null) {
		foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) b.Call(methodName, arg);
	}

	internal override Component Clone(GameObject g) { var b = (MonoBehaviour)base.Clone(g); b.started = false; return b; }
}

public static class Physics {
	static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
	static List<Collider> colliders => GameObject.all.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Collider>()).Where(c => c != null && c.enabled).ToList();

	/// <summary>
	/// The ray has no direction here: it always looks along +z from its origin, whereas Unity's ray
	/// carries a direction.
	/// </summary>
	public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity) {
		hitInfo = new RaycastHit();
		foreach (var c in colliders) {
			Vector3 p = c.transform.position, h = c.half;
			float d = p.z - h.z - ray.origin.z;
			if (Abs(ray.origin.x - p.x) <= h.x && Abs(ray.origin.y - p.y) <= h.y && d >= 0 && d < maxDistance) {
				maxDistance = d;
				hitInfo.collider = c;
			}
		}
		return hitInfo.collider != null;
	}

	// After the frame's updates: boxes that start or stop overlapping, where one has a Rigidbody.
	internal static void Step() {
		var cs = colliders;
		var now = new HashSet<(Collider, Collider)>();
		foreach (var a in cs)
			foreach (var b in cs.Skip(cs.IndexOf(a) + 1)) {
				Vector3 d = a.transform.position - b.transform.position, h = a.half + b.half;
				if ((a.GetComponent<Rigidbody>() ?? b.GetComponent<Rigidbody>()) != null && Abs(d.x) < h.x && Abs(d.y) < h.y && Abs(d.z) < h.z) now.Add((a, b));
			}
		foreach (var (a, b) in now.Except(touching)) { Tell(a, b, "Enter"); Tell(b, a, "Enter"); }
		foreach (var (a, b) in touching.Except(now).Where(p => !p.Item1.gameObject.destroyed && !p.Item2.gameObject.destroyed)) { Tell(a, b, "Exit"); Tell(b, a, "Exit"); }
		touching = now;
	}

	static void Tell(Collider to, Collider other, string phase) {
		if (to.isTrigger || other.isTrigger) MonoBehaviour.Send(to.gameObject, "OnTrigger" + phase, other);
		else MonoBehaviour.Send(to.gameObject, "OnCollision" + phase, new Collision { collider = other });
	}
}

public static class Input {
	public static Vector3 mousePosition;
	public static HashSet<KeyCode> held = new HashSet<KeyCode>();
	internal static HashSet<KeyCode> before = new HashSet<KeyCode>();
	public static bool GetKey(KeyCode key) => held.Contains(key);
	public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
	public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key);
}

public static class Time {
	/// <summary>
	/// The frame time is a fixed 0.02 s here, whereas in Unity it is the measured length of each
	/// frame.
	/// </summary>
	public static float deltaTime = 0.02f, time;
	internal static float levelStart;
	public static float timeSinceLevelLoad => time - levelStart;
}

public static class Random {
	static System.Random generator = new System.Random();
	public static int seed { set { generator = new System.Random(value); } }
	public static int Range(int min, int max) => generator.Next(min, max);
	/// <summary>
	/// NextDouble stays below 1, so max is never returned, whereas Unity's float Range includes
	/// max.
	/// </summary>
	public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
}

public static class Screen {
	public static int width = 640, height = 1136;
	static int sleep;
	public static int sleepTimeout { get => sleep; set { sleep = value; Engine.Report("screen", "sleep timeout " + value); } }
	public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; Engine.Report("screen", w + "x" + h); }
}

public static class Application {
	public static string loadedLevelName;
	public static bool quit;
	public static void LoadLevel(string name) { Engine.nextLevel = name; }
	/// <summary>
	/// The level loads exactly as with LoadLevel, and nothing is returned, whereas Unity's version
	/// hands back an AsyncOperation.
	/// </summary>
	public static void LoadLevelAsync(string name) { LoadLevel(name); }
	public static void OpenURL(string url) { Engine.Report("open", url); }
	public static void Quit() { quit = true; Engine.Report("quit", ""); }
	/// <summary>
	/// An empty file is written here, whereas Unity saves a PNG image of the screen.
	/// </summary>
	public static void CaptureScreenshot(string filename) { File.WriteAllBytes(filename, new byte[0]); Engine.Report("screenshot", filename); }
}

public static class PlayerPrefs {
	const string file = "PlayerPrefs.txt";
	static Dictionary<string, int> Read() => File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
	public static int GetInt(string key, int defaultValue) => Read().TryGetValue(key, out var v) ? v : defaultValue;
	public static void SetInt(string key, int value) { var p = Read(); p[key] = value; File.WriteAllLines(file, p.Select(e => e.Key + "=" + e.Value)); }
	public static void DeleteAll() { File.Delete(file); }
}

// The host's part: the registered levels, the timers, and one frame at a time.
public static class Engine {
	public static Dictionary<string, Action> levels = new Dictionary<string, Action>();
	internal static string nextLevel;
	static List<(MonoBehaviour owner, float at, float repeat, Action act)> timers = new List<(MonoBehaviour, float, float, Action)>();
	static List<MonoBehaviour> behaviours => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

	internal static void Report(string what, object detail) { Console.WriteLine("[" + what + "] " + detail); }
	internal static void Later(MonoBehaviour owner, float delay, float repeat, Action act) { timers.Add((owner, Time.time + delay, repeat, act)); }

	public static void Frame() {
		Time.time += Time.deltaTime;
		foreach (var b in behaviours) if (!b.started && b.alive) { b.started = true; b.Call("Start"); }
		foreach (var b in behaviours) if (b.started && b.alive) b.Call("Update");
		foreach (var t in timers.Where(t => t.at <= Time.time).ToList()) {
			timers.Remove(t);
			if (t.owner != null && !t.owner.alive) continue;
			if (t.repeat >= 0) timers.Add((t.owner, t.at + t.repeat, t.repeat, t.act));
			t.act();
		}
		foreach (var b in behaviours) if (b.started && b.alive) b.Call("LateUpdate");
		Physics.Step();
		var cam = Camera.main;
		foreach (var r in GameObject.all.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Renderer>()).Where(r => r != null).ToList()) {
			var p = cam.WorldToScreenPoint(r.transform.position);
			bool seen = p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
			if (r.visible && !seen) MonoBehaviour.Send(r.gameObject, "OnBecameInvisible");
			r.visible = seen;
		}
		Input.before = new HashSet<KeyCode>(Input.held);
		if (nextLevel == null) return;
		foreach (var g in GameObject.all.Where(g => g.transform.parent == null && !g.kept).ToList()) g.Remove();
		Application.loadedLevelName = nextLevel;
		nextLevel = null;
		Time.levelStart = Time.time;
		Report("level", Application.loadedLevelName);
		levels[Application.loadedLevelName]();
	}
}
}
