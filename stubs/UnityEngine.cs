// Stand-in for the Unity engine's object model and frame loop: not the engine, only what the
// scripts in src/ and the example host call. The host drives it through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int next_id;
		readonly int id = ++next_id;
		public virtual string name { get; set; }

		public int GetInstanceID() { return id; }
		public static implicit operator bool(Object exists) { return exists != null; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag, layer = source.layer };
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component component in source.components)
			{
				if (component is Transform) continue;
				// MemberwiseClone also copies the awoken and started flags, so a clone of an
				// object that has already woken gets no Awake or Start, and its reference fields
				// stay shared with the source. Unity runs both on every new instance and copies
				// serialized fields, and it also copies child objects, which are left out here.
				Component clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				copy.Attach(clone);
			}
			return copy;
		}

		public static T[] FindObjectsOfType<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject obj in Engine.objects.ToArray())
				if (obj.activeInHierarchy) found.AddRange(obj.GetComponents<T>());
			return found.ToArray();
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		bool active = true;
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			active = value;
			if (value && activeInHierarchy) Awake();
		}

		internal void Awake()
		{
			if (!Engine.loaded) return;
			foreach (Component component in components.ToArray())
				if (component is MonoBehaviour behaviour && !behaviour.awoken)
				{
					behaviour.awoken = true;
					Engine.Call(behaviour, "Awake");
				}
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.activeSelf) child.gameObject.Awake();
		}

		internal void Attach(Component component)
		{
			components.Add(component);
			if (activeInHierarchy) Awake();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			Attach(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in components)
				if (component is T found) return found;
			return null;
		}

		public List<T> GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component component in components)
				if (component is T match) found.Add(match);
			return found;
		}

		public void SendMessage(string methodName, object value = null)
		{
			// A component without the named method is skipped silently here, whereas Unity's
			// default logs an error when no component receives the message.
			foreach (Component component in components.ToArray())
				if (component is MonoBehaviour) Engine.Call(component, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public static void print(object message) { Console.WriteLine(message); }

		public void StartCoroutine(IEnumerator routine)
		{
			// Whatever the routine yields is ignored and it resumes on the next Step, so any
			// yielded value, even a wait object, holds it for a single frame, unlike Unity.
			if (routine.MoveNext()) Engine.coroutines.Add(routine);
		}
	}

	public class Transform : Component
	{
		Transform parent_transform;
		internal readonly List<Transform> children = new List<Transform>();
		internal float angle;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parent_transform; }
			set
			{
				Vector3 world = position;
				parent_transform?.children.Remove(this);
				parent_transform = value;
				value?.children.Add(this);
				position = world;
			}
		}

		public Vector3 position
		{
			// Only the parents' positions are added, not their rotation or scale as Unity's world
			// position would apply. The rotation property and TransformDirection likewise use this
			// object's own angle alone.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Quaternion rotation
		{
			get { return Quaternion.Euler(0, 0, angle); }
			set { angle = 2f * (float)Math.Atan2(value.z, value.w) * Mathf.Rad2Deg; }
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			float cos = Mathf.Cos(angle * Mathf.Deg2Rad), sin = Mathf.Sin(angle * Mathf.Deg2Rad);
			return new Vector3(direction.x * cos - direction.y * sin, direction.x * sin + direction.y * cos, direction.z);
		}
	}

	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	public class SerializeField : Attribute { }

	public static class Time
	{
		public static float time, deltaTime, timeScale = 1;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
	}

	public static class Application
	{
		public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL " + url); }

		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			Engine.quit = true;
		}
	}

	/// <summary>The frame loop that the host drives in Unity's place.</summary>
	public static class Engine
	{
		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<IEnumerator> coroutines = new List<IEnumerator>();
		internal static bool loaded;
		public static bool quit;

		/// <summary>The scene is built: Awake for every active object, as at a scene load.</summary>
		public static void Load()
		{
			loaded = true;
			foreach (GameObject obj in objects.ToArray())
				if (obj.activeInHierarchy) obj.Awake();
		}

		public static void Step(float delta)
		{
			Time.deltaTime = delta * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour behaviour in Behaviours())
				if (!behaviour.started)
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			foreach (MonoBehaviour behaviour in Behaviours())
				if (behaviour.enabled && behaviour.gameObject.activeInHierarchy) Call(behaviour, "Update");
			foreach (IEnumerator routine in coroutines.ToArray())
				if (!routine.MoveNext()) coroutines.Remove(routine);
			DG.Tweening.DOTween.Step(Time.deltaTime, delta);
			// Physics runs once a frame with the frame's scaled time and after Update, whereas
			// Unity steps it at a fixed rate before Update.
			Physics2D.Step(Time.deltaTime);
		}

		/// <summary>The program ends: OnApplicationQuit everywhere, and the prefs written.</summary>
		public static void Quit()
		{
			foreach (GameObject obj in objects.ToArray()) obj.SendMessage("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// <summary>Drops the whole scene, for a fresh start in the same process.</summary>
		public static void Reset()
		{
			objects.Clear();
			coroutines.Clear();
			DG.Tweening.DOTween.tweens.Clear();
			Physics2D.overlaps.Clear();
			PlayerPrefs.values = null;
			Input.touches = new Touch[0];
			Time.time = 0;
			Time.timeScale = 1;
			loaded = quit = false;
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> found = new List<MonoBehaviour>();
			foreach (GameObject obj in objects.ToArray())
				if (obj.activeInHierarchy)
					foreach (Component component in obj.components.ToArray())
						if (component is MonoBehaviour behaviour && behaviour.enabled) found.Add(behaviour);
			return found;
		}

		internal static void Call(object target, string method, object value = null)
		{
			MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (info == null) return;
			info.Invoke(target, info.GetParameters().Length == 1 ? new[] { value } : null);
		}
	}
}

namespace UnityEngine.UI
{
	/// <summary>Placeholder: the scripts import this namespace and use none of it.</summary>
	public class Text { }
}

namespace UnityEngine.SceneManagement
{
	/// <summary>Placeholder: the scripts import this namespace and use none of it.</summary>
	public class SceneManager { }
}
