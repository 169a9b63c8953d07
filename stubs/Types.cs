// Stand-in for the Unity engine: values, physics parts, input, time, audio and the application.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    // Only rotations about z occur.
    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity => AboutZ(0f);
        internal static Quaternion AboutZ(float degrees) => new Quaternion { z = MathF.Sin(degrees * MathF.PI / 360f), w = MathF.Cos(degrees * MathF.PI / 360f) };
        internal float zAngle => MathF.Atan2(z, w) * 360f / MathF.PI;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 position => transform.position;
        /// <summary>
        /// Sets the transform at once, whereas Unity's MovePosition moves the body during the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector2 p) => transform.position = new Vector3(p.x, p.y, transform.position.z);
    }

    public class Collider2D : Component { }

    public class Collision2D
    {
        public GameObject gameObject { get; }
        public Collision2D(GameObject other) { gameObject = other; }
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();
        public static void InitState(int seed) => generator = new System.Random(seed);
        public static int Range(int min, int max) => generator.Next(min, max);
        /// <summary>
        /// The result never reaches max here, whereas Unity's float Range can return max itself.
        /// </summary>
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float fixedDeltaTime => 0.02f;
    }

    public enum KeyCode { Space, M }

    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        // For the host: the player's axes and keys.
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void Press(KeyCode key) => pressed.Add(key);
        public static void Hold(KeyCode key) { held.Add(key); pressed.Add(key); }
        public static void Release(KeyCode key) => held.Remove(key);
        internal static void Clear() { axes.Clear(); held.Clear(); pressed.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "unity-standin")).FullName;
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// Public properties are serialized as well as fields here, whereas Unity's JsonUtility
        /// writes fields only.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    // No sound device: playing shows isPlaying and logs the clip's name.
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            // A null clip throws here, whereas Unity's Play with no clip neither throws nor logs.
            Debug.Log("Sound: " + clip.name);
        }
    }
}
