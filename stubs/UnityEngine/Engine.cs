// Stand-in for the Unity engine's services: time, input, screen, application, resources, prefs, math, physics bodies and attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
  /// <summary>
  /// Unity's engine services as plain static state that callers set; nothing advances between
  /// frames.
  /// </summary>
  [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, NotEditable = 8 }
  public enum KeyCode { K = 107, P = 112, U = 117 }

  public class SerializeField : Attribute {}
  public class ExecuteInEditMode : Attribute {}
  public class DisallowMultipleComponent : Attribute {}

  public static class Time {
    public static float time, timeScale = 1;
  }

  public static class Input {
    public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
    /// <summary>
    /// True for as long as the key stays in the set, whereas Unity's GetKeyDown holds only for the
    /// frame the key went down.
    /// </summary>
    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
  }

  public static class Screen {
    public static int width = 1280, height = 720;
    public static void SetResolution(int w, int h, bool fullscreen) {
      width = w;
      height = h;
    }
  }

  public static class Application {
    public static string dataPath = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
    public static bool isEditor, isMobilePlatform;
    /// <summary>
    /// Writes a blank image of the screen's size at once and ignores superSize, which Unity uses to
    /// scale the capture.
    /// </summary>
    public static void CaptureScreenshot(string filename, int superSize) =>
      File.WriteAllBytes(filename, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
  }

  public static class Debug {
    public static bool isDebugBuild = true;
    public static void Log(object message) => Console.WriteLine(message);
  }

  public static class Resources {
    public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
    public static T Load<T>(string path) where T : Object => assets.GetValueOrDefault(path) as T;
    public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path) };
  }

  public class ResourceRequest {
    public Object asset;
  }

  public class WaitForEndOfFrame {}

  public static class PlayerPrefs {
    static readonly Dictionary<string, object> values = new Dictionary<string, object>();
    public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) ? (int) v : defaultValue;
    public static void SetInt(string key, int value) => values[key] = value;
    public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) ? (string) v : defaultValue;
    public static void SetString(string key, string value) => values[key] = value;
  }

  public static class Mathf {
    public static int RoundToInt(float f) => (int) Math.Round(f);
    public static float Abs(float f) => Math.Abs(f);
  }

  public static class Random {
    public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
  }

  public record struct Vector2(float x, float y) {
    public static Vector2 one => new Vector2(1, 1);
  }

  public record struct Vector3(float x, float y, float z) {
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
  }

  public record struct Rect(float x, float y, float width, float height);

  public class Rigidbody2D : Component {
    public Vector2 velocity;
  }

  public class Collider2D : Component {
    public Rigidbody2D attachedRigidbody {
      get {
        for (var t = transform; t; t = t.parent) {
          var rb = t.GetComponent<Rigidbody2D>();
          if (rb) return rb;
        }
        return null;
      }
    }
  }

  public class Collision2D {}

  public class AudioClip : Object {}

  public class ParticleSystem : Component {
    public EmissionModule emission { get; } = new EmissionModule();
    public class EmissionModule {
      public bool enabled = true;
    }
  }
}

namespace UnityEngine.Serialization {
  public class FormerlySerializedAs(string oldName) : System.Attribute {
    public string oldName = oldName;
  }
}
