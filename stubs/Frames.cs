// A stand-in for the Unity engine's frame loop, written from the game scripts' calls: the scripts'
// life cycle, coroutines, destroys and level loads, run a frame at a time by the player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60;
		// The live objects, in the order they were made.
		public static readonly List<GameObject> objects = new List<GameObject>();
		// The builders that Application.LoadLevel runs, by level name.
		public static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		// Called with a level's name at the end of the frame that loads it, before its objects go.
		public static Action<string> loading;
		internal static readonly List<(GameObject target, float time)> destroys = new List<(GameObject, float)>();
		static readonly List<Routine> routines = new List<Routine>();
		internal static string nextLevel;
		static int frames;

		internal class Routine
		{
			internal MonoBehaviour owner;
			internal IEnumerator steps;
			internal int frame;
			internal float time;
		}

		public static void Reset()
		{
			objects.Clear();
			destroys.Clear();
			routines.Clear();
			levels.Clear();
			AudioSource.played.Clear();
			GUI.drawn.Clear();
			GUI.pressed = nextLevel = null;
			loading = null;
			frames = 0;
			Time.time = 0;
			Input.mousePosition = Vector3.zero;
			Screen.SetResolution(600, 600, false);
			Application.loadedLevelName = "";
		}

		// True when nothing waits: no coroutine, invoke, timed destroy or level load.
		public static bool idle
		{
			get { return routines.Count == 0 && destroys.Count == 0 && nextLevel == null; }
		}

		// One frame: the player's input, Start and Update, due coroutines and invokes, OnGUI, then
		// destroys and a level load.
		public static void Frame(Action input)
		{
			frames++;
			Time.deltaTime = FrameTime;
			Time.time = (float)(frames / 60.0);
			input?.Invoke();
			foreach (Component c in Scripts())
				if (!c.started)
				{
					c.started = true;
					Call(c, "Start");
				}
			foreach (Component c in Scripts())
				if (c.started && c.gameObject.activeInHierarchy)
					Call(c, "Update");
			foreach (Routine r in routines.ToArray())
				if (routines.Contains(r) && r.frame < frames && Time.time >= r.time)
					Step(r);
			GUI.drawn.Clear();
			foreach (Component c in Scripts())
				if (c.started)
					Call(c, "OnGUI");
			GUI.pressed = null;
			foreach ((GameObject target, float time) in destroys.ToArray())
				if (Time.time >= time)
					Kill(target);
			if (nextLevel != null)
			{
				string name = nextLevel;
				nextLevel = null;
				loading?.Invoke(name);
				foreach (GameObject o in objects.ToArray())
					Kill(o);
				Application.loadedLevelName = name;
				if (levels.TryGetValue(name, out Action build))
					build();
			}
		}

		static List<Component> Scripts()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(c => c is MonoBehaviour).ToList();
		}

		static void Kill(GameObject o)
		{
			o.dead = true;
			objects.Remove(o);
			destroys.RemoveAll(d => d.target == o);
			routines.RemoveAll(r => r.owner.gameObject == o);
			foreach (Transform child in o.transform.children)
				Kill(child.gameObject);
		}

		// Runs a coroutine up to its next yield: null waits a frame, WaitForSeconds that much game
		// time, and a WWW, done when made, a frame.
		internal static void Step(Routine r)
		{
			bool more = false;
			try
			{
				more = r.steps.MoveNext();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
			}
			routines.Remove(r);
			if (!more || r.owner.gameObject.dead)
				return;
			r.frame = frames;
			r.time = r.steps.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
			routines.Add(r);
		}

		// Calls a script's method found by name, as the engine does; an exception is printed and
		// the frame goes on.
		internal static void Call(Component c, string method)
		{
			MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try
			{
				if (m?.Invoke(c, null) is IEnumerator steps)
					((MonoBehaviour)c).StartCoroutine(steps);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
			}
		}
	}
}
