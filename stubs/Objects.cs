// A stand-in for Unity 4.6's objects and components, written for this game from what its scripts
// call: not Unity's code. It renders and plays nothing.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

#pragma warning disable 660, 661
public class Object {
	public string name;
	internal bool destroyed;

	// A destroyed object compares equal to null.
	public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
	public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (!a && !b); }
	public static bool operator !=(Object a, Object b) { return !(a == b); }

	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
		var map = new Dictionary<Object, Object>();
		GameObject copy = Copy(original as GameObject ?? ((Component)original).gameObject, map);
		// Fields that point into the copied hierarchy point at the copies.
		foreach (Component c in map.Values.OfType<Component>().ToList()) {
			for (System.Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.GetValue(c) is Object v && map.TryGetValue(v, out Object to)) { f.SetValue(c, to); }
				}
			}
		}
		copy.transform.position = position;
		copy.transform.rotation = rotation;
		return map[original];
	}

	static GameObject Copy(GameObject source, Dictionary<Object, Object> map) {
		var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
		go.SetActive(source.activeSelf);
		go.transform.position = source.transform.position;
		go.transform.rotation = source.transform.rotation;
		go.transform.localScale = source.transform.localScale;
		map[source] = go;
		map[source.transform] = go.transform;
		foreach (Component c in source.components.Where(c => !(c is Transform))) {
			var clone = (Component)c.MemberwiseClone();
			if (clone is MonoBehaviour b) { b.awoken = b.started = false; }
			clone.gameObject = go;
			go.components.Add(clone);
			map[c] = clone;
		}
		foreach (Transform child in source.transform) {
			Copy(child.gameObject, map).transform.SetParent(go.transform);
		}
		return go;
	}

	// Takes effect at the end of the frame, or after t seconds.
	public static void Destroy(Object obj, float t = 0f) {
		Engine.destroys.Add((obj, Engine.time + t));
	}

	/// <summary>
	/// Only a GameObject is accepted here, and a component fails the cast, whereas Unity keeps the
	/// component's whole GameObject.
	/// </summary>
	public static void DontDestroyOnLoad(Object target) {
		((GameObject)target).keep = true;
	}

	public static T[] FindObjectsOfType<T>() where T : Component {
		return Engine.objects.Where(o => o.live).SelectMany(o => o.components.OfType<T>()).ToArray();
	}
}

public class GameObject : Object {
	public string tag = "Untagged";
	public int layer;
	public readonly Transform transform;
	internal List<Component> components = new List<Component>();
	internal bool keep, prefab;

	public GameObject(string name = "GameObject") {
		this.name = name;
		transform = AddComponent<Transform>();
		Engine.objects.Add(this);
	}

	public bool activeSelf { get; private set; } = true;
	internal bool live { get { return this && activeSelf && !prefab && (transform.parent == null || transform.parent.gameObject.live); } }
	public GameObject gameObject { get { return this; } }
	public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	public Renderer renderer { get { return GetComponent<Renderer>(); } }

	public void SetActive(bool value) { activeSelf = value; }

	public T GetComponent<T>() where T : Component {
		return components.OfType<T>().FirstOrDefault(c => c);
	}

	/// <summary>
	/// Inactive objects are searched too, on this object and its children, while Unity returns only
	/// components on active ones.
	/// </summary>
	public T GetComponentInChildren<T>() where T : Component {
		T found = GetComponent<T>();
		foreach (Transform child in transform) {
			if (found == null) { found = child.gameObject.GetComponentInChildren<T>(); }
		}
		return found;
	}

	public T AddComponent<T>() where T : Component, new() {
		var c = new T { gameObject = this };
		components.Add(c);
		return c;
	}

	// Calls the method of that name on every MonoBehaviour here, private ones too, with the value
	// when the method takes one.
	public void SendMessage(string methodName, object value = null) {
		// A name that no component defines is skipped with no message, whereas Unity by default
		// logs an error for a missing receiver.
		foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) {
			MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (b && m != null) {
				m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
			}
		}
	}

	/// <summary>
	/// An unknown tag gives an empty array here, where Unity throws for a tag that is not defined.
	/// </summary>
	public static GameObject[] FindGameObjectsWithTag(string tag) {
		return Engine.objects.Where(o => o.live && o.tag == tag).ToArray();
	}
}

public class Component : Object {
	public GameObject gameObject { get; internal set; }
	public Transform transform { get { return gameObject.transform; } }
	public string tag { get { return gameObject.tag; } }
	public AudioSource audio { get { return gameObject.audio; } }
	public Renderer renderer { get { return gameObject.renderer; } }
	public Collider collider { get { return GetComponent<Collider>(); } }
	public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
}

public class MonoBehaviour : Component {
	internal bool awoken, started;

	// Runs to the first yield at once; the frame loop resumes it.
	public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
}

// A parent carries its children along; its rotation and scale don't.
public class Transform : Component, IEnumerable {
	Transform parentTransform;
	internal List<Transform> children = new List<Transform>();
	Vector3 local;
	public Quaternion rotation = Quaternion.identity;
	public Vector3 localScale = new Vector3(1f, 1f, 1f);

	public Vector3 position {
		get { return parentTransform == null ? local : parentTransform.position + local; }
		set { local = parentTransform == null ? value : value - parentTransform.position; }
	}
	public Vector3 forward { get { return rotation * Vector3.forward; } }
	public int childCount { get { return children.Count; } }
	public Transform parent { get { return parentTransform; } set { SetParent(value); } }

	public void SetParent(Transform p) {
		Vector3 at = position;
		if (parentTransform != null) { parentTransform.children.Remove(this); }
		parentTransform = p;
		if (p != null) { p.children.Add(this); }
		position = at;
	}

	public Transform GetChild(int index) { return children[index]; }
	public void Rotate(Vector3 eulerAngles) { rotation = rotation * Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z); }
	public void Translate(Vector3 translation, Space relativeTo) { position = position + translation; }
	public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
}

public class RectTransform : Transform {}

public class AudioClip : Object {}

public class AudioSource : Component {
	public AudioClip clip;
	public float volume = 1f;
	public bool loop;
	// Seconds played since Play; the frame loop advances it.
	public float time;
	public bool isPlaying { get; private set; }
	public void Play() { isPlaying = true; time = 0f; }
	public void Stop() { isPlaying = false; }
}

public class Material {
	Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
	public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
	public Vector2 GetTextureOffset(string propertyName) { return offsets.GetValueOrDefault(propertyName); }
}

public class Renderer : Component {
	public Material material = new Material();
}

// The box position ± localScale / 2 of its object; rotation is ignored.
public class Collider : Component {
	public bool enabled = true;
}

public class Animator : Component {
	// The last trigger set, for the host to read.
	public string trigger;
	public void SetTrigger(string name) { trigger = name; }
}

public class ParticleSystem : Component {
	public bool enableEmission = true;
}

public class Sprite : Object {}
}
