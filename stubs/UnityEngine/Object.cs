// Stand-in for the Unity engine, which can't run here: objects, components, messages, invokes and
// coroutines, and the host's part (Scene: run a frame, empty the scene, deliver a collision).
// Only what the game's scripts call; nothing is simulated or drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class HideInInspector : Attribute { }

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object obj) { return (object)obj != null && !obj.destroyed; }
		public static bool operator ==(Object a, Object b) { return a ? (object)a == b : !b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform transform = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
			transform.position = position;
			transform.rotation = rotation;
			return copy;
		}

		// Copies what Unity serializes; a reference into the copied hierarchy points into the copy.
		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = Clone(source, null, copies);
			copy.name = source.name + "(Clone)";
			// Only public fields of primitive, enum, string, Object and UnityEngine value types,
			// and arrays of these, are copied: a List field or a field of the game's own
			// [Serializable] class keeps the new component's initial value, and a public
			// [NonSerialized] field is copied, where Unity copies the first two and skips the
			// last.
			foreach (KeyValuePair<Object, Object> pair in copies.Where(pair => pair.Key is Component))
				foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
					if (!field.IsInitOnly && Serialized(field.FieldType))
						field.SetValue(pair.Value, Copy(field.GetValue(pair.Key), copies));
			copy.Wake();
			return copies[original];
		}

		static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
			copy.transform.SetParent(parent);
			copies[source] = copy;
			foreach (Component component in source.components)
			{
				Component clone = component is Transform ? copy.transform : copy.Attach((Component)Activator.CreateInstance(component.GetType()));
				if (component is Behaviour) ((Behaviour)clone).isEnabled = ((Behaviour)component).isEnabled;
				copies[component] = clone;
			}
			foreach (Transform child in source.transform.children) Clone(child.gameObject, copy.transform, copies);
			return copy;
		}

		static bool Serialized(Type type)
		{
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
				|| (type.IsValueType && type.Namespace == "UnityEngine") || (type.IsArray && Serialized(type.GetElementType()));
		}

		static object Copy(object value, Dictionary<Object, Object> copies)
		{
			Object copy;
			if (value is Object && copies.TryGetValue((Object)value, out copy)) return copy;
			Array array = value as Array;
			if (array == null) return value;
			array = (Array)array.Clone();
			for (int i = 0; i < array.Length; i++) array.SetValue(Copy(array.GetValue(i), copies), i);
			return array;
		}

		/// <summary>
		/// No OnDestroy is sent here, while Unity calls it on each destroyed MonoBehaviour.
		/// </summary>
		public static void Destroy(Object obj) { if (obj) Scene.destroying.Add(obj); }

		public static T[] FindObjectsOfType<T>()
		{
			return Scene.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
		}
	}

	public class GameObject : Object
	{
		public int layer;
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = Attach(new Transform());
			Scene.objects.Add(this);
		}

		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public GameObject gameObject { get { return this; } }

		internal T Attach<T>(T component) where T : Component
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public T AddComponent<T>() where T : Component, new()
		{
			T component = Attach(new T());
			Wake();
			return component;
		}

		public void SetActive(bool value)
		{
			if (!value && activeInHierarchy) Disable();
			activeSelf = value;
			Wake();
		}

		internal void Disable()
		{
			foreach (MonoBehaviour behaviour in Components(true).OfType<MonoBehaviour>())
				if (behaviour.enabled) behaviour.Message("OnDisable", null);
		}

		/// <summary>
		/// Only Awake is sent on activation; Unity also sends OnEnable to each enabled
		/// MonoBehaviour, which nothing here does.
		/// </summary>
		internal void Wake()
		{
			if (!activeInHierarchy) return;
			foreach (MonoBehaviour behaviour in Components(true).OfType<MonoBehaviour>())
				if (!behaviour.awake) { behaviour.awake = true; behaviour.Message("Awake", null); }
		}

		internal IEnumerable<Component> Components(bool children)
		{
			IEnumerable<Component> all = components.ToArray();
			if (children)
				foreach (Transform child in transform.children.ToArray())
					if (child.gameObject.activeSelf) all = all.Concat(child.gameObject.Components(true));
			return all;
		}

		internal void Send(string methodName, object value, bool children)
		{
			if (activeInHierarchy)
				foreach (MonoBehaviour behaviour in Components(children).OfType<MonoBehaviour>()) behaviour.Message(methodName, value);
		}

		/// <summary>
		/// The options are ignored: with RequireReceiver Unity logs an error when no component has
		/// the method, which never happens here.
		/// </summary>
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, value, true); }

		public static GameObject Find(string name) { return Scene.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy); }
	}

	public class Component : Object
	{
		public GameObject gameObject;
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }

		// A message reaches the most derived method of that name, public or not.
		internal void Message(string methodName, object value)
		{
			MethodInfo method;
			if (!messages.TryGetValue((GetType(), methodName), out method))
			{
				for (Type type = GetType(); method == null && type != null; type = type.BaseType)
					method = type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == methodName);
				messages[(GetType(), methodName)] = method;
			}
			if (method != null) method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
		}
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				// Turning enabled back on sends nothing, where Unity sends OnEnable.
				if (isEnabled && !value && gameObject.activeInHierarchy) Message("OnDisable", null);
				isEnabled = value;
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started;

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Scene.timers.Add(new Scene.Timer { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke(string methodName) { Scene.timers.RemoveAll(t => (object)t.owner == this && t.method == methodName); }
		public bool IsInvoking(string methodName) { return Scene.timers.Exists(t => (object)t.owner == this && t.method == methodName); }

		public void StartCoroutine(IEnumerator routine)
		{
			Scene.Timer timer = new Scene.Timer { owner = this, routine = routine };
			Scene.timers.Add(timer);
			Scene.Step(timer);
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		// Setting the parent keeps the world position and rotation, as in Unity.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				SetParent(value);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		internal void SetParent(Transform value)
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null) value.children.Add(this);
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
			set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = Quaternion.Normalize(parent == null ? value : Quaternion.Inverse(parent.rotation) * value); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 local = localPosition + localRotation * new Vector3(localScale.x * point.x, localScale.y * point.y, localScale.z * point.z);
			return parent == null ? local : parent.TransformPoint(local);
		}

		Vector3 InverseTransformPoint(Vector3 point)
		{
			if (parent != null) point = parent.InverseTransformPoint(point);
			Vector3 local = Quaternion.Inverse(localRotation) * (point - localPosition);
			return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public T[] GetComponentsInChildren<T>() { return gameObject.Components(true).OfType<T>().ToArray(); }
	}

	// The host's part: what Unity's player loop and physics would do.
	public static class Scene
	{
		internal class Timer
		{
			internal MonoBehaviour owner;
			internal string method;
			internal IEnumerator routine;
			internal float due, repeat;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Timer> timers = new List<Timer>();
		internal static List<Object> destroying = new List<Object>();
		static int frame;

		// One frame of the fixed step: Start where due, FixedUpdate, Update, the due invokes and coroutines, then the destroys.
		public static void RunFrame()
		{
			Time.time = ++frame * Time.fixedDeltaTime;
			foreach (string message in new[] { "FixedUpdate", "Update" })
				foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
					if (behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
					{
						if (!behaviour.started) { behaviour.started = true; behaviour.Message("Start", null); }
						behaviour.Message(message, null);
					}
			// A coroutine or invoke ends only when its owner is destroyed; Unity also stops a
			// coroutine when its GameObject is deactivated.
			foreach (Timer timer in timers.ToArray())
			{
				if (!timer.owner) timers.Remove(timer);
				else if (timers.Contains(timer) && timer.due <= Time.time + 0.0001f)
				{
					if (timer.routine != null) Step(timer);
					else
					{
						if (timer.repeat > 0) timer.due += timer.repeat; else timers.Remove(timer);
						timer.owner.Message(timer.method, null);
					}
				}
			}
			foreach (Object obj in destroying.ToArray())
			{
				if (obj is Component)
				{
					((Component)obj).gameObject.components.Remove((Component)obj);
					obj.destroyed = true;
				}
				else if (obj)
				{
					GameObject gameObject = (GameObject)obj;
					if (gameObject.activeInHierarchy) gameObject.Disable();
					gameObject.transform.SetParent(null);
					Kill(gameObject);
				}
			}
			destroying.Clear();
		}

		public static void RunFrames(int count) { for (int i = 0; i < count; i++) RunFrame(); }

		internal static void Step(Timer timer)
		{
			if (!timer.routine.MoveNext()) { timers.Remove(timer); return; }
			WaitForSeconds wait = timer.routine.Current as WaitForSeconds;
			timer.due = Time.time + (wait == null ? 0 : wait.seconds);
		}

		static void Kill(GameObject gameObject)
		{
			gameObject.destroyed = true;
			objects.Remove(gameObject);
			foreach (Component component in gameObject.components) component.destroyed = true;
			foreach (Transform child in gameObject.transform.children) Kill(child.gameObject);
		}

		// Empties the scene and sets time back to 0.
		public static void Clear()
		{
			foreach (GameObject gameObject in objects.ToArray()) Kill(gameObject);
			timers.Clear();
			destroying.Clear();
			Physics2D.ignored.Clear();
			Resources.assets.Clear();
			frame = 0;
			Time.time = 0;
		}

		// Takes an object out of the scene, as a prefab asset is, so that only its copies take part.
		public static T Prefab<T>(T prefab) where T : Component
		{
			Remove(prefab.gameObject);
			return prefab;
		}

		static void Remove(GameObject gameObject)
		{
			objects.Remove(gameObject);
			foreach (Transform child in gameObject.transform.children) Remove(child.gameObject);
		}

		// Delivers a collision or trigger message to both sides, unless the pair is ignored.
		public static void Collide(string message, Collider2D a, Collider2D b)
		{
			if (Physics2D.GetIgnoreCollision(a, b)) return;
			bool trigger = message.StartsWith("OnTrigger");
			a.gameObject.Send(message, trigger ? (object)b : new Collision2D { collider = b }, false);
			b.gameObject.Send(message, trigger ? (object)a : new Collision2D { collider = a }, false);
		}
	}
}
