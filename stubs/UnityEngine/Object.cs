// Stand-in for the game engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour): a plain version written from what src/ calls, not the engine itself.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is dropped and AddComponent adds nothing else, unlike Unity, which adds the
		/// required component to the object when this class is added.
		/// </summary>
		public RequireComponent(Type requiredComponent) { }
	}

	/// <summary>Base of everything the engine owns; a destroyed object compares equal to null.</summary>
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public string name
		{
			get { return this is Component c ? c.gameObject.objectName : objectName; }
			set { if (this is Component c) c.gameObject.objectName = value; else objectName = value; }
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return o != null; }

		/// <summary>
		/// Plain reference equality, so a destroyed object is not Equals to null, unlike Unity,
		/// whose Equals treats it as null just as == does.
		/// </summary>
		public override bool Equals(object other) { return base.Equals(other); }

		public override int GetHashCode() { return base.GetHashCode(); }

		public static T Instantiate<T>(T original) where T : Object
		{
			// Only a GameObject can be cloned here; passing a component fails the cast, whereas
			// Unity clones the component's whole object and returns the copied component.
			return (T)(Object)Engine.Clone((GameObject)(Object)original, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)(Object)Engine.Clone((GameObject)(Object)original, position, rotation);
		}

		/// <summary>Takes effect at the end of the frame; null is ignored.</summary>
		public static void Destroy(Object obj)
		{
			if (obj != null) Engine.destroyQueue.Add(obj);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal float startTime;

		public Transform transform { get { return gameObject.transform; } }

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field, so setting it calls no OnEnable or OnDisable itself; in Unity it is a
		/// property whose change does.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>Calls the named method of this behaviour after time seconds of game time.</summary>
		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Invocation { behaviour = this, method = methodName, due = Time.time + time, order = Engine.invokeOrder++ });
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal bool active = true, isAsset;
		internal readonly List<Component> components = new List<Component>();

		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)Attach(new Transform());
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		internal bool activeInHierarchy
		{
			get { return active && !destroyed && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) { active = value; }

		internal Component Attach(Component component)
		{
			component.gameObject = this;
			component.startTime = Time.time;
			components.Add(component);
			return component;
		}

		public Component AddComponent(Type type) { return Attach((Component)Activator.CreateInstance(type)); }

		public T AddComponent<T>() where T : Component, new() { return (T)Attach(new T()); }

		public Component GetComponent(Type type) { return components.Find(c => type.IsInstanceOfType(c)); }

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour b && Engine.Call(b, methodName, value))
					received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.Log("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>A name, or a path of names such as "grid/3-5"; active scene objects only.</summary>
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			return Engine.objects.Find(o => o.activeInHierarchy && Matches(o.transform, path, path.Length - 1));
		}

		static bool Matches(Transform t, string[] path, int i)
		{
			if (t == null || t.name != path[i]) return false;
			return i == 0 || Matches(t.parent, path, i - 1);
		}

		public static GameObject FindWithTag(string tag)
		{
			return Engine.objects.Find(o => o.activeInHierarchy && o.tag == tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.FindAll(o => o.activeInHierarchy && o.tag == tag).ToArray();
		}
	}
}
