// A stand-in for Unity's player loop and physics, written for this game: not Unity's code. The host
// (the example or a test) sets the scene builder, sets input and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

public static class Engine {
	// Creates the objects of scene n, as Unity reads them from the scene files.
	public static Action<int> scene;
	internal static List<GameObject> objects = new List<GameObject>();
	internal static List<(Object obj, double due)> destroys = new List<(Object, double)>();
	internal static double time;
	internal static int? load;
	static int frame;
	static List<Routine> routines = new List<Routine>();
	static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

	class Routine {
		public MonoBehaviour owner;
		public IEnumerator steps;
		public int frame;
		public double due;
	}

	// An object of no scene that copies are made from.
	public static GameObject Prefab(string name) {
		return new GameObject(name) { prefab = true };
	}

	// Clears everything, for a new run.
	public static void Reset() {
		foreach (GameObject go in objects.ToList()) { Kill(go); }
		destroys.Clear();
		routines.Clear();
		touching.Clear();
		load = null;
		Application.loadedLevel = 0;
		PlayerPrefs.DeleteAll();
		Social.reported.Clear();
		GooglePlayGames.PlayGamesPlatform.Instance.incremented.Clear();
	}

	public static void Run(float seconds) {
		for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0; n--) { Frame(); }
	}

	public static void Frame() {
		All("Awake", b => !b.awoken && (b.awoken = true));
		All("Start", b => !b.started && (b.started = true));
		All("Update", b => b.started);
		Triggers();
		foreach (Routine r in routines.ToList()) {
			if (!r.owner || (frame >= r.frame && time + 1e-6 >= r.due)) { Resume(r); }
		}
		foreach (AudioSource a in Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying)) { a.time += Time.deltaTime; }
		time += Time.deltaTime;
		frame++;
		foreach (var d in destroys.Where(d => d.due <= time + 1e-6).ToList()) {
			destroys.Remove(d);
			if (d.obj is GameObject go) { Kill(go); } else { d.obj.destroyed = true; }
		}
		if (load != null) { Load(load.Value); }
		Input.keyUp = null;
		Input.mouseUp = false;
	}

	// Every object not kept by DontDestroyOnLoad goes; then scene n is built and told.
	static void Load(int n) {
		load = null;
		foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keep).ToList()) { Kill(go); }
		Application.loadedLevel = n;
		scene(n);
		All("Awake", b => !b.awoken && (b.awoken = true));
		All("OnLevelWasLoaded", b => true, n);
	}

	static void All(string method, Func<MonoBehaviour, bool> due, object value = null) {
		foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>()) {
			if (b && b.gameObject.live && due(b)) { b.gameObject.SendMessage(method, value); }
		}
	}

	internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps) {
		var r = new Routine { owner = owner, steps = steps };
		routines.Add(r);
		Resume(r);
	}

	// null waits a frame, WaitForSeconds its seconds; a routine ends with its object.
	static void Resume(Routine r) {
		if (!r.owner || !r.steps.MoveNext()) {
			routines.Remove(r);
			return;
		}
		r.frame = frame + 1;
		r.due = time + (r.steps.Current is WaitForSeconds w ? w.seconds : 0f);
	}

	static void Kill(GameObject go) {
		foreach (Transform child in go.transform) { Kill(child.gameObject); }
		go.destroyed = true;
		go.components.ForEach(c => c.destroyed = true);
		go.transform.parent?.children.Remove(go.transform);
		objects.Remove(go);
	}

	// Overlapping boxes get OnTriggerEnter, then OnTriggerStay, then OnTriggerExit, both of them.
	static void Triggers() {
		List<Collider> all = Physics.Colliders().ToList();
		var now = new HashSet<(Collider, Collider)>();
		for (int i = 0; i < all.Count; i++) {
			for (int j = i + 1; j < all.Count; j++) {
				if (Physics.Overlap(all[i], all[j])) { now.Add((all[i], all[j])); }
			}
		}
		foreach (var p in now) { Touch(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter"); }
		foreach (var p in touching.Where(p => !now.Contains(p))) { Touch(p, "OnTriggerExit"); }
		touching = now;
	}

	static void Touch((Collider a, Collider b) p, string method) {
		if (p.a && p.b) {
			p.a.gameObject.SendMessage(method, p.b);
			p.b.gameObject.SendMessage(method, p.a);
		}
	}
}

public static class Physics {
	internal static IEnumerable<Collider> Colliders() {
		return Object.FindObjectsOfType<Collider>().Where(c => c && c.enabled);
	}

	// Touching faces don't overlap.
	internal static bool Overlap(Collider a, Collider b) {
		for (int i = 0; i < 3; i++) {
			float reach = (Math.Abs(a.transform.localScale[i]) + Math.Abs(b.transform.localScale[i])) / 2f;
			if (Math.Abs(a.transform.position[i] - b.transform.position[i]) >= reach) { return false; }
		}
		return true;
	}

	// The nearest enabled collider on a layer of the mask within reach; a box that holds the
	// origin, on its faces too, is passed over.
	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
		hitInfo = new RaycastHit();
		direction = Vector3.Normalize(direction);
		foreach (Collider c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0)) {
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3 && near <= far; i++) {
				float half = Math.Abs(c.transform.localScale[i]) / 2f, lo = c.transform.position[i] - half, hi = lo + 2f * half;
				if (direction[i] == 0f) {
					if (origin[i] <= lo || origin[i] >= hi) { near = float.PositiveInfinity; }
					continue;
				}
				float a = (lo - origin[i]) / direction[i], b = (hi - origin[i]) / direction[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			if (near > 0f && near <= far && near <= maxDistance && (hitInfo.transform == null || near < hitInfo.distance)) {
				hitInfo = new RaycastHit { distance = near, transform = c.transform };
			}
		}
		return hitInfo.transform != null;
	}

	public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) {
		return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
	}
}
}
