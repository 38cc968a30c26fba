// A stand-in for the Unity engine's UnityEngine library, written from the game scripts' calls:
// objects, components and transforms. Rotations are kept as Euler angles, which is exact for the
// turns about one axis that the scripts make.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name = "";

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject is copied here; Unity also takes a component, where this cast
			// throws.
			GameObject copy = ((GameObject)original).Copy(null);
			copy.name = original.name + "(Clone)";
			copy.transform.rotation = rotation;
			copy.transform.position = position;
			copy.Wake();
			return copy;
		}
		public static void Destroy(Object obj)
		{
			Destroy(obj, 0);
		}
		public static void Destroy(Object obj, float t)
		{
			// Unity also destroys a component alone; here the cast throws.
			Engine.destroys.Add(((GameObject)obj, Time.time + t));
		}
		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		bool self = true;
		internal bool dead;
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = (Transform)AddComponent(typeof(Transform));
			Engine.objects.Add(this);
			foreach (Type type in components)
				AddComponent(type);
		}
		public bool active
		{
			get { return self; }
		}
		public bool activeInHierarchy
		{
			get { return !dead && self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public void SetActive(bool value)
		{
			self = value;
			Wake();
		}
		// Awake for each component that is on an active object for the first time.
		internal void Wake()
		{
			if (!activeInHierarchy)
				return;
			foreach (Component c in components.ToArray())
				if (!c.awake)
				{
					c.awake = true;
					Engine.Call(c, "Awake");
				}
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.Wake();
		}
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (transform != null)
				Wake();
			return c;
		}
		public Component AddComponent(string className)
		{
			return AddComponent(AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.First(t => t.Name == className && typeof(Component).IsAssignableFrom(t)));
		}
		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(type.IsInstanceOfType);
		}
		public Component GetComponent(string type)
		{
			return components.FirstOrDefault(c => c.GetType().Name == type);
		}
		public AudioSource audio
		{
			get { return (AudioSource)GetComponent(typeof(AudioSource)); }
		}
		public Renderer renderer
		{
			get { return (Renderer)GetComponent(typeof(Renderer)); }
		}
		public GUIText guiText
		{
			get { return (GUIText)GetComponent(typeof(GUIText)); }
		}
		// Calls the method of that name on each script of this object, as the engine's messages do.
		public void SendMessage(string methodName)
		{
			// A method that no component has is skipped silently, while Unity's SendMessage by
			// default logs an error.
			foreach (Component c in components.ToArray())
				Engine.Call(c, methodName);
		}
		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives no objects here, unlike Unity, which throws.
			return Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
		}
		// A copy with its children and components; fields are copied, each component wakes later.
		internal GameObject Copy(Transform parent)
		{
			GameObject copy = new GameObject(name) { tag = tag, self = self };
			copy.transform.parent = parent;
			copy.transform.position = transform.position;
			copy.transform.eulerAngles = transform.eulerAngles;
			foreach (Component c in components.Skip(1))
			{
				// Fields that point at objects inside the copied hierarchy still point at the
				// originals here, while Unity's Instantiate points them at the copies.
				Component clone = c.Clone();
				clone.gameObject = copy;
				clone.awake = clone.started = false;
				copy.components.Add(clone);
			}
			foreach (Transform child in transform.children)
				child.gameObject.Copy(copy.transform);
			return copy;
		}
	}

	public class Component : Object
	{
		internal bool awake, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform
		{
			get { return gameObject.transform; }
		}
		public AudioSource audio
		{
			get { return gameObject.audio; }
		}
		public Renderer renderer
		{
			get { return gameObject.renderer; }
		}
		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}
		public Component GetComponent(string type)
		{
			return gameObject.GetComponent(type);
		}
		internal virtual Component Clone()
		{
			return (Component)MemberwiseClone();
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Step(new Engine.Routine { owner = this, steps = routine });
		}
		public void StartCoroutine_Auto(IEnumerator routine)
		{
			StartCoroutine(routine);
		}
		public void Invoke(string methodName, float time)
		{
			StartCoroutine(Later(methodName, time));
		}
		IEnumerator Later(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Engine.Call(this, methodName);
		}
		public static void print(object message)
		{
			Console.WriteLine(message);
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class Transform : Component
	{
		Vector3 place;
		Transform up;
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return up; }
			set
			{
				up?.children.Remove(this);
				up = value;
				value?.children.Add(this);
			}
		}
		// Children move with their parent.
		public Vector3 position
		{
			get { return place; }
			set
			{
				Vector3 move = value - place;
				place = value;
				foreach (Transform child in children)
					child.position = child.position + move;
			}
		}
		Vector3 angles;
		public Vector3 eulerAngles
		{
			get { return angles; }
			set { angles = Quaternion.Wrap(value); }
		}
		public Quaternion rotation
		{
			get { return new Quaternion { eulerAngles = eulerAngles }; }
			set { eulerAngles = value.eulerAngles; }
		}
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			eulerAngles = angles + new Vector3(xAngle, yAngle, zAngle);
		}
		public Transform Find(string name)
		{
			// Matches a direct child's name only; Unity's Find also takes a path of names split by
			// slashes.
			return children.FirstOrDefault(c => c.gameObject.name == name);
		}
		public void DetachChildren()
		{
			foreach (Transform child in children.ToArray())
				child.parent = null;
		}
	}
}
