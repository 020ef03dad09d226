// Stand-in for the Unity engine's objects: game objects, components, transforms, lifecycle calls and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  /// <summary>
  /// Unity's object model kept in plain lists: lifecycle methods are found by name through
  /// reflection and run at once, with no frame loop.
  /// </summary>
  public class Object {
    public string name;
    public HideFlags hideFlags;
    bool destroyed;

    public static implicit operator bool(Object o) => o != null && !o.destroyed;

    /// <summary>
    /// Destruction happens immediately here, while Unity defers it to the end of the frame.
    /// </summary>
    public static void Destroy(Object o) {
      if (!o) return;
      o.destroyed = true;
      o.onDestroy();
    }
    public static void DestroyObject(Object o) => Destroy(o);
    internal virtual void onDestroy() {}

    /// <summary>Copies the object (with its game object, components and children) and its serialized fields,
    /// pointing references inside the copied tree at the copies, then wakes the copied components.</summary>
    public static T Instantiate<T>(T original, Transform parent = null) where T : Object {
      var copies = new Dictionary<Object, Object>();
      var go = original as GameObject ?? (original as Component)?.gameObject;
      if (go == null) copy(original, copies);
      else go.cloneTree(copies).transform.SetParent(parent, false);
      foreach (var (o, c) in copies)
        for (var t = o.GetType(); t != null; t = t.BaseType)
          foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) {
              var v = f.GetValue(o);
              f.SetValue(c, v is Object u && copies.TryGetValue(u, out var uc) ? uc : v);
            }
      foreach (var c in copies.Values.OfType<Component>().ToList()) if (c.gameObject.activeSelf) c.awaken();
      return (T) copies[original];
    }

    internal static Object copy(Object o, Dictionary<Object, Object> copies) =>
      copies[o] = (Object) Activator.CreateInstance(o.GetType(), true);
  }

  public class GameObject : Object {
    public int layer;
    bool active = true;
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name = null) {
      this.name = name;
      components.Add(new Transform { gameObject = this });
    }

    public Transform transform => (Transform) components[0];
    public bool activeSelf => active;

    /// <summary>
    /// Only this object's own components are enabled or disabled; Unity also calls OnEnable and
    /// OnDisable on the components of active children.
    /// </summary>
    public void SetActive(bool value) {
      if (active == value) return;
      active = value;
      foreach (var c in components.ToList()) if (value) c.awaken(); else c.invoke("OnDisable");
    }

    /// <summary>Calls Awake, then OnEnable, as Unity does; a Transform added to a new object replaces its own.</summary>
    public T AddComponent<T>() where T : Component {
      var c = Activator.CreateInstance<T>();
      c.gameObject = this;
      if (c is Transform) components[0] = c;
      else components.Add(c);
      if (active) c.awaken();
      return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Includes components on inactive objects, which Unity's parameterless GetComponentsInChildren
    /// skips.
    /// </summary>
    public T[] GetComponentsInChildren<T>() =>
      components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

    internal GameObject cloneTree(Dictionary<Object, Object> copies) {
      var c = new GameObject { active = active };
      copies[this] = c;
      c.components.Clear();
      foreach (var comp in components) {
        var cc = (Component) copy(comp, copies);
        cc.gameObject = c;
        c.components.Add(cc);
      }
      foreach (var child in transform.children) child.gameObject.cloneTree(copies).transform.SetParent(c.transform, false);
      return c;
    }

    internal override void onDestroy() {
      foreach (var child in transform.children.ToList()) Destroy(child.gameObject);
      foreach (var c in components.ToList()) Destroy(c);
    }
  }

  public class Component : Object {
    bool awoken;
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal void invoke(string method) =>
      GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);

    /// <summary>
    /// Only Awake and OnEnable run here; Start and Update are never called, unlike in Unity, so
    /// callers invoke them directly.
    /// </summary>
    internal void awaken() {
      if (!awoken) {
        awoken = true;
        invoke("Awake");
      }
      if (this) invoke("OnEnable");
    }

    internal override void onDestroy() {
      gameObject.components.Remove(this);
      if (this is Transform t) t.SetParent(null, false);
      invoke("OnDestroy");
    }
  }

  public class MonoBehaviour : Component {
    public Coroutine StartCoroutine(IEnumerator routine) => new Coroutine(routine);
  }

  public class ScriptableObject : Object {
    public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
  }

  /// <summary>Runs the routine to its end at once, nested routines included.</summary>
  public sealed class Coroutine {
    internal Coroutine(IEnumerator routine) {
      while (routine.MoveNext()) if (routine.Current is IEnumerator nested) new Coroutine(nested);
    }
  }

  public class Transform : Component {
    public Vector3 localPosition;
    internal readonly List<Transform> children = new List<Transform>();
    public Transform parent { get; private set; }

    public Vector3 position {
      get => parent ? parent.position + localPosition : localPosition;
      set => localPosition = parent ? value - parent.position : value;
    }

    public void SetParent(Transform newParent, bool worldPositionStays = true) {
      var p = position;
      parent?.children.Remove(this);
      parent = newParent;
      newParent?.children.Add(this);
      if (worldPositionStays) position = p;
    }
  }

  public class RectTransform : Transform {
    public Vector2 anchorMin, anchorMax, anchoredPosition;
  }
}
