// Stand-in for the rest of the maker's utility library: logging, paths, player prefs values, ranges, extensions and MonoBehaviour interfaces.
using System;
using System.Collections.Immutable;
using System.IO;
using System.Runtime.InteropServices;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using Object = UnityEngine.Object;

namespace com.beltelor.LORVARELLib.Logger {
  public interface ILog {
    void info(string message);
    void error(string message, Exception e = null, Object context = null);
  }

  public static class Log {
    class DebugLog : ILog {
      public void info(string message) => Debug.Log($"[INFO] {message}");
      public void error(string message, Exception e, Object context) =>
        Debug.Log($"[ERROR] {message}{(e == null ? "" : $": {e.Message}")}");
    }

    public static readonly ILog defaultLogger = new DebugLog();
    public static bool isDebug => Debug.isDebugBuild;
    public static bool isInfo => true;
    public static void rdebug(string message) => Debug.Log($"[DEBUG] {message}");
    public static void info(string message) => defaultLogger.info(message);
    public static void error(string message, Exception e = null, Object context = null) => defaultLogger.error(message, e, context);
  }
}

namespace com.beltelor.LORVARELLib.Filesystem {
  public record PathStr(string path) {
    public static PathStr a(string path) => new PathStr(path);
    public static PathStr operator /(PathStr p, string part) => new PathStr(Path.Combine(p.path, part));
    public string toUnityPath() => path.Replace('\\', '/');
    public override string ToString() => path;
  }
}

namespace com.beltelor.LORVARELLib.Data {
  [Serializable] public record struct FRange(float from, float to);

  /// <summary>A value kept in PlayerPrefs; its Rx ref writes every change back.</summary>
  public class PrefVal<A>(Func<A> read, Action<A> write) {
    public IRxRef<A> toRxRef() {
      var rx = RxRef.a(read());
      rx.subscribe(write);
      return rx;
    }
  }

  public static class PrefVal {
    public static readonly PlayerPrefVals player = new PlayerPrefVals();
  }

  public class PlayerPrefVals {
    public PrefVal<bool> boolean(string key, bool initial) =>
      new PrefVal<bool>(() => PlayerPrefs.GetInt(key, initial ? 1 : 0) != 0, v => PlayerPrefs.SetInt(key, v ? 1 : 0));
    public PrefVal<int> integer(string key, int initial) =>
      new PrefVal<int>(() => PlayerPrefs.GetInt(key, initial), v => PlayerPrefs.SetInt(key, v));
  }
}

namespace com.beltelor.LORVARELLib.Utilities {
  public static class FloatExts {
    public static float remap(this float value, float fromLow, float fromHigh, float toLow, float toHigh) =>
      toLow + (value - fromLow) * (toHigh - toLow) / (fromHigh - fromLow);
  }
}

namespace com.beltelor.LORVARELLib.Extensions {
  public static class Exts {
    /// <summary>Takes the array over without copying it.</summary>
    public static ImmutableArray<A> createByMove<A>(this A[] array) => ImmutableCollectionsMarshal.AsImmutableArray(array);
    public static Option<A> random<A>(this A[] array) =>
      array.Length == 0 ? F.none<A>() : array[UnityEngine.Random.Range(0, array.Length)].some();
    public static A clone<A>(this A original, Transform parent = null) where A : Object => Object.Instantiate(original, parent);
    public static Vector2 withY(this Vector2 v, float y) => new Vector2(v.x, y);
  }
}

namespace com.beltelor.LORVARELLib.Components {
  public class CommentComponent : MonoBehaviour {
    public string comment;
  }

  public static class CommentComponentExts {
    public static void addCommentComponent(this Component c, string comment) =>
      c.gameObject.AddComponent<CommentComponent>().comment = comment;
  }
}

namespace com.beltelor.LORVARELLib.Components.Interfaces {
  public interface IMB_Awake { void Awake(); }
  public interface IMB_Start { void Start(); }
  public interface IMB_Update { void Update(); }
  public interface IMB_OnValidate { void OnValidate(); }
  public interface IMB_OnTriggerEnter2D { void OnTriggerEnter2D(Collider2D collision); }
}
