// A stand-in for Unity 4.6's maths, input, saved settings and application, written for this game
// from what its scripts call: not Unity's code.
using System;
using System.Collections.Generic;
using N = System.Numerics;

namespace UnityEngine {

public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	public static float Distance(Vector2 a, Vector2 b) { return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }
}

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

	public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
	public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
	public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
	public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
	public float this[int i] { get { return i == 0 ? x : i == 1 ? y : z; } }
	public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

	public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator -(Vector3 a) { return zero - a; }
	public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public static Vector3 operator *(float d, Vector3 a) { return a * d; }
	public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
	/// <summary>
	/// Components must match exactly here, while Unity's == counts vectors within a tiny distance
	/// as equal.
	/// </summary>
	public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
	public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
	public override bool Equals(object o) { return o is Vector3 v && this == v; }
	public override int GetHashCode() { return HashCode.Combine(x, y, z); }
	public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }

	public static Vector3 Normalize(Vector3 v) { float m = v.magnitude; return m > 1e-5f ? v / m : zero; }
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }
	public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
		float d = (target - current).magnitude;
		return d <= maxDistanceDelta ? target : current + (target - current) / d * maxDistanceDelta;
	}
}

public struct Quaternion {
	N.Quaternion q;
	public static Quaternion identity { get { return new Quaternion { q = N.Quaternion.Identity }; } }
	// Degrees, turned about z, then x, then y.
	public static Quaternion Euler(float x, float y, float z) {
		const float r = (float)Math.PI / 180f;
		return new Quaternion { q = N.Quaternion.CreateFromYawPitchRoll(y * r, x * r, z * r) };
	}
	public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion { q = a.q * b.q }; }
	public static Vector3 operator *(Quaternion r, Vector3 v) {
		N.Vector3 o = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), r.q);
		return new Vector3(o.X, o.Y, o.Z);
	}
}

public static class Mathf {
	public static float Clamp01(float t) { return Math.Clamp(t, 0f, 1f); }
	public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	public static float Round(float f) { return MathF.Round(f); }
	public static int RoundToInt(float f) { return (int)MathF.Round(f); }
	public static float Abs(float f) { return Math.Abs(f); }
}

public static class Time {
	/// <summary>
	/// Every frame lasts exactly 1/60 s here, unlike Unity, where deltaTime is the measured frame
	/// time.
	/// </summary>
	public static float deltaTime = 1f / 60f;
}

public enum KeyCode { S, Escape }
public enum Space { World }

// The host sets these for one frame; mousePosition stays where it was put.
public static class Input {
	public static Vector3 mousePosition;
	public static KeyCode? keyUp;
	public static bool mouseUp;
	public static bool GetKeyUp(KeyCode key) { return keyUp == key; }
	public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
}

// Kept in memory for the run.
public static class PlayerPrefs {
	static Dictionary<string, object> saved = new Dictionary<string, object>();
	public static int GetInt(string key, int defaultValue) { return saved.GetValueOrDefault(key) is int i ? i : defaultValue; }
	public static float GetFloat(string key, float defaultValue) { return saved.GetValueOrDefault(key) is float f ? f : defaultValue; }
	public static void SetInt(string key, int value) { saved[key] = value; }
	public static void SetFloat(string key, float value) { saved[key] = value; }
	public static void DeleteAll() { saved.Clear(); }
}

public static class Application {
	public static int levelCount;
	public static int loadedLevel { get; internal set; }
	// Loads at the end of the frame.
	public static void LoadLevel(int index) { Engine.load = index; }
}

public static class Screen {
	public static int sleepTimeout;
}

public struct LayerMask {
	static List<string> names = new List<string>();
	/// <summary>
	/// Any name gets a layer, from 8 up in order of first use, where Unity gives −1 for a layer
	/// that is not defined.
	/// </summary>
	public static int NameToLayer(string layerName) {
		if (!names.Contains(layerName)) { names.Add(layerName); }
		return 8 + names.IndexOf(layerName);
	}
}

// Draws in the editor only; there is none here.
public static class Gizmos {
	public static void DrawWireSphere(Vector3 center, float radius) {}
}

public class WaitForSeconds {
	internal float seconds;
	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public struct RaycastHit {
	public float distance;
	public Transform transform;
}

// Nobody is signed in: what is reported is kept here and the callback gets false.
public static class Social {
	public static readonly List<string> reported = new List<string>();
	public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
		reported.Add(achievementID);
		callback(false);
	}
}
}
