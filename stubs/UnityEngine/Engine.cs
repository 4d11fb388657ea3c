// The host-facing side of the engine stand-in: the host builds a scene with plain GameObjects, then
// calls Frame for each frame. This file also holds the frame loop, the pointer, messaging,
// Instantiate's copy and the physics step that the other stand-in files hand on to.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Invocation
		{
			public MonoBehaviour behaviour;
			public string method;
			public float due;
			public long order;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static long invokeOrder;
		internal static int screenWidth = 1024, screenHeight = 768;
		static double clock;
		static long fixedSteps;
		static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();
		static List<GUITexture> underPointer = new List<GUITexture>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>The scene that a script asked for with SceneManager.LoadScene, or null.</summary>
		public static string RequestedScene { get { return SceneManager.requested; } }

		/// <summary>Empties the scene and resets the clock, input, preferences, resources and random numbers.</summary>
		public static void Reset()
		{
			objects.Clear();
			destroyQueue.Clear();
			invokes.Clear();
			overlaps.Clear();
			underPointer.Clear();
			// Preferences are emptied on every Reset here, unlike Unity, which keeps PlayerPrefs
			// between runs.
			PlayerPrefs.values.Clear();
			Resources.assets.Clear();
			clock = 0;
			fixedSteps = 0;
			Time.time = Time.deltaTime = 0;
			Time.timeScale = 1;
			Input.mouseHeld = Input.mouseWasHeld = Input.mouseUp = false;
			Input.mousePosition = Input.acceleration = Vector3.zero;
			Input.touches = new Touch[0];
			SceneManager.active = new Scene();
			SceneManager.requested = null;
			Random.source = new System.Random(0);
			SetScreen(1024, 768);
		}

		public static void LoadScene(string name, int buildIndex)
		{
			SceneManager.active = new Scene { name = name, buildIndex = buildIndex };
			SceneManager.requested = null;
		}

		public static void SetScreen(int width, int height)
		{
			screenWidth = width;
			screenHeight = height;
		}

		/// <summary>Input for the following frames: the pointer's pixel and whether button 0 is held.</summary>
		public static void SetMouse(Vector3 position, bool held)
		{
			Input.mousePosition = position;
			Input.mouseHeld = held;
		}

		public static void SetTouches(params Touch[] touches) { Input.touches = touches; }

		public static void SetAcceleration(Vector3 acceleration) { Input.acceleration = acceleration; }

		/// <summary>Turns an object and its children into an asset: out of the scene, a template for Instantiate.</summary>
		public static GameObject MakePrefab(GameObject root)
		{
			root.isAsset = true;
			foreach (Transform child in root.transform.children)
				MakePrefab(child.gameObject);
			return root;
		}

		public static void RegisterResource(string name, Object asset) { Resources.assets[name] = asset; }

		/// <summary>Runs one frame of step seconds (times Time.timeScale).</summary>
		public static void Frame(float step)
		{
			Input.mouseUp = Input.mouseWasHeld && !Input.mouseHeld;
			bool pressed = Input.mouseHeld && !Input.mouseWasHeld;
			Input.mouseWasHeld = Input.mouseHeld;
			float delta = step * Time.timeScale;
			clock += delta;
			Time.time = (float)clock;
			StartPending();
			while ((fixedSteps + 1) * (double)Time.fixedDeltaTime <= clock + 1e-7)
			{
				fixedSteps++;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				PhysicsStep();
			}
			Time.deltaTime = delta;
			Pointer(pressed);
			Broadcast("Update");
			RunInvokes();
			Broadcast("LateUpdate");
			foreach (Camera c in Live<Camera>().FindAll(c => c.enabled))
				foreach (MonoBehaviour b in c.gameObject.components.OfType<MonoBehaviour>().ToArray())
					if (b.started && b.enabled) Call(b, "OnPreCull", null);
			Flush();
		}

		/// <summary>The components of type T on the active objects of the scene.</summary>
		static List<T> Live<T>() where T : Component
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToList();
		}

		static void Awake(MonoBehaviour b)
		{
			if (b.awoken) return;
			b.awoken = true;
			Call(b, "Awake", null);
		}

		static void StartPending()
		{
			// Only enabled scripts are woken here, and scene objects get Awake in the same frame
			// as Start; Unity calls Awake on load even for a disabled script on an active object.
			List<MonoBehaviour> pending = Live<MonoBehaviour>().FindAll(b => !b.started && b.enabled);
			pending.ForEach(Awake);
			foreach (MonoBehaviour b in pending)
			{
				b.started = true;
				Call(b, "Start", null);
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in Live<MonoBehaviour>())
				if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
					Call(b, message, null);
		}

		/// <summary>The live GUITextures that hold the mouse position are under the pointer: sends OnMouseExit to
		/// those it left, OnMouseEnter to those it came over, and OnMouseDown when button 0 went down.</summary>
		static void Pointer(bool pressed)
		{
			List<GUITexture> live = Live<GUITexture>().FindAll(t => t.enabled), now = live.FindAll(t => t.HitTest(Input.mousePosition));
			foreach (GUITexture left in underPointer.Where(t => live.Contains(t) && !now.Contains(t)))
				left.gameObject.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
			foreach (GUITexture t in now)
			{
				if (!underPointer.Contains(t)) t.gameObject.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
				// Only enter, exit and down are sent here; Unity also sends OnMouseOver,
				// OnMouseDrag, OnMouseUp and OnMouseUpAsButton.
				if (pressed) t.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			}
			underPointer = now;
		}

		static void RunInvokes()
		{
			Invocation next;
			while ((next = invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ThenBy(i => i.order).FirstOrDefault()) != null)
			{
				invokes.Remove(next);
				if (!next.behaviour.destroyed) Call(next.behaviour, next.method, null);
			}
		}

		/// <summary>Calls the named method, public or not, converting a number argument; false when there is none.</summary>
		internal static bool Call(MonoBehaviour b, string name, object argument)
		{
			Type type = b.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo method))
			{
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
				methods[(type, name)] = method;
			}
			if (method == null) return false;
			ParameterInfo[] parameters = method.GetParameters();
			object[] arguments = null;
			if (parameters.Length == 1)
			{
				Type p = parameters[0].ParameterType;
				arguments = new[] { argument is IConvertible && !p.IsInstanceOfType(argument) ? Convert.ChangeType(argument, p) : argument };
			}
			try
			{
				method.Invoke(b, arguments);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
			}
			return true;
		}

		internal static List<Collider> Colliders()
		{
			return Live<Collider>().FindAll(c => c.live);
		}

		static bool Moves(Collider c)
		{
			return c.gameObject.GetComponent<Rigidbody>() != null || c.gameObject.GetComponent<CharacterController>() != null;
		}

		static void PhysicsStep()
		{
			foreach (Rigidbody body in Live<Rigidbody>())
			{
				// The stored force changes velocity directly and no gravity is applied, unlike
				// Unity, where a Rigidbody uses gravity by default.
				body.velocity = body.velocity + body.force * Time.deltaTime;
				body.force = Vector3.zero;
				body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
			}
			List<Collider> all = Colliders();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					// Overlap is tested on bounds boxes whatever the collider's shape, unlike
					// Unity, which tests the actual sphere, box or capsule.
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && (Moves(a) || Moves(b)) && a.bounds.Intersects(b.bounds))
						now.Add((a, b));
				}
			foreach ((Collider a, Collider b) in now.Where(p => !overlaps.Contains(p)).ToList())
				Trigger("OnTriggerEnter", a, b);
			foreach ((Collider a, Collider b) in overlaps.Where(p => !now.Contains(p) && p.Item1.live && p.Item2.live).ToList())
				Trigger("OnTriggerExit", a, b);
			overlaps = now;
		}

		static void Trigger(string message, Collider a, Collider b)
		{
			a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
			b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
		}

		static void Flush()
		{
			Object[] queue = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (Object o in queue)
			{
				if (o is GameObject g)
				{
					g.transform.SetParent(null);
					DestroyTree(g);
				}
				else if (o is Component c)
				{
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
			}
			objects.RemoveAll(o => o.destroyed);
		}

		static void DestroyTree(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.components)
				c.destroyed = true;
			foreach (Transform child in g.transform.children)
				DestroyTree(child.gameObject);
		}

		/// <summary>Copies an object and its children with every component; references into the copied tree point at the copy.</summary>
		internal static GameObject Clone(GameObject original, Vector3? position, Quaternion? rotation)
		{
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(original, map);
			copy.name = original.name + "(Clone)";
			copy.transform.localPosition = position ?? original.transform.position;
			copy.transform.localRotation = rotation ?? original.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component from && !(from is Transform))
					CopyFields(from, (Component)pair.Value, map);
			foreach (MonoBehaviour b in map.Values.OfType<MonoBehaviour>().ToList())
				if (b.gameObject.activeInHierarchy) Awake(b);
			return copy;
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform))
					map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, map).transform.SetParent(copy.transform);
			return copy;
		}

		/// <summary>The engine's own state is copied whole; a script's public fields only, as the engine saves no others.</summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour)) continue;
				bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine || f.IsPublic)
						f.SetValue(to, Remap(f.GetValue(from), map));
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
			if (!(value is Array array)) return value;
			var result = (Array)array.Clone();
			for (int i = 0; i < result.Length; i++)
				result.SetValue(Remap(array.GetValue(i), map), i);
			return result;
		}
	}
}
