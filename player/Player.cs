using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

// Does the engine's part for the game's scripts: builds the scenes, runs the frames (1/60 s of
// game time each), moves and clicks the mouse, and prints the screen as text. Commands, one a
// line: wait S, press CAPTION, hover C R, click C R, quit.
public static class Player
{
	const string Tags = "Red Blue Green Yellow Cyan Magenta Orange Purple Gray";
	const string Letters = "RBGYCMOPA";
	const string Usage = "commands: wait S, press CAPTION, hover C R, click C R, quit";
	public static TextWriter output = Console.Out;
	static GameObject pointed;
	static bool clicking;

	public static void Main()
	{
		Start();
		string line;
		while (!Ended && (line = Console.ReadLine()) != null && line.Trim() != "quit")
			try
			{
				Run(line);
			}
			catch (Exception e) when (e is FormatException || e is InvalidOperationException || e is IndexOutOfRangeException)
			{
				// A number that isn't one, or a cube where there is no board.
				output.WriteLine(Usage);
			}
	}

	// Loads the first scene, the intro, and prints its screen after 2 seconds.
	public static void Start()
	{
		Engine.Reset();
		Engine.levels["Intro"] = Scenes.Intro;
		Engine.levels["Game"] = Scenes.Game;
		pointed = null;
		Application.LoadLevel("Intro");
		Engine.Frame(null);
		Engine.loading = level => output.Write(Screen() + "loading level " + level + "\n");
		Wait(2);
		output.Write(Screen());
	}

	// True once a level that this project doesn't hold is loaded.
	public static bool Ended
	{
		get { return !Engine.levels.ContainsKey(Application.loadedLevelName); }
	}

	public static void Run(string line)
	{
		string[] words = line.Trim().Split(' ', 2);
		string argument = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
			case "wait":
				Wait(float.Parse(argument, CultureInfo.InvariantCulture));
				break;
			case "press":
				GUI.pressed = argument;
				Frame();
				break;
			case "hover":
				Point(argument);
				Frame();
				break;
			case "click":
				Point(argument);
				clicking = true;
				Frame();
				Settle();
				break;
			default:
				output.WriteLine(Usage);
				return;
		}
		output.Write(Screen());
	}

	public static void Wait(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / Engine.FrameTime) && !Ended; i++)
			Frame();
	}

	static void Frame()
	{
		Engine.Frame(Mouse);
	}

	// Lets game time pass until, for two frames, the cubes have stayed still, the board is not
	// removing and nothing waits any more.
	static void Settle()
	{
		string before = null;
		for (int quiet = 0, i = 0; quiet < 2 && i < 60 * 120 && !Ended; i++)
		{
			Frame();
			string now = string.Join(" ", Cubes().Select(c => c.transform.position));
			quiet = now == before && Engine.idle && !SphereGenerator.IsRemoving ? quiet + 1 : 0;
			before = now;
		}
	}

	// The cube under the pointer gets OnMouseEnter, OnMouseOver each frame and OnMouseExit as the
	// pointer leaves; a click sends it OnMouseDown.
	static void Mouse()
	{
		Camera camera = Camera.main;
		GameObject under = camera == null ? null : CubeNear(camera.ScreenToWorldPoint(Input.mousePosition));
		if (under != pointed)
		{
			if (pointed != null && pointed.activeInHierarchy)
				pointed.SendMessage("OnMouseExit");
			under?.SendMessage("OnMouseEnter");
			pointed = under;
		}
		under?.SendMessage("OnMouseOver");
		if (clicking)
			under?.SendMessage("OnMouseDown");
		clicking = false;
	}

	static void Point(string place)
	{
		int[] cell = place.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
		Input.mousePosition = Camera.main.WorldToScreenPoint(Cell(cell[0], cell[1]));
	}

	public static IEnumerable<GameObject> Cubes()
	{
		return Engine.objects.Where(o => o.activeInHierarchy && o.renderer != null);
	}

	static GameObject CubeNear(Vector3 point)
	{
		return Cubes().Where(c => Math.Abs(c.transform.position.x - point.x) <= Scenes.UnitSpace / 2 && Math.Abs(c.transform.position.y - point.y) <= Scenes.UnitSpace / 2)
			.OrderBy(c => Math.Abs(c.transform.position.x - point.x) + Math.Abs(c.transform.position.y - point.y)).FirstOrDefault();
	}

	// The board's bottom left cell is where its leftmost column and lowest row meet.
	static Vector3 Cell(int column, int row)
	{
		List<GameObject> cubes = Cubes().ToList();
		return new Vector3(cubes.Min(c => c.transform.position.x) + column * Scenes.UnitSpace, cubes.Min(c => c.transform.position.y) + row * Scenes.UnitSpace, cubes[0].transform.position.z);
	}

	public static GameObject CubeAt(int column, int row)
	{
		return CubeNear(Cell(column, row));
	}

	static int[] Place(GameObject cube, Vector3 origin)
	{
		Vector3 p = cube.transform.position;
		return new[] { (int)Math.Round((p.x - origin.x) / Scenes.UnitSpace), (int)Math.Round((p.y - origin.y) / Scenes.UnitSpace) };
	}

	// The board's rows from the top: a letter per colour tag, '.' for an empty cell.
	public static string[] Board()
	{
		List<GameObject> cubes = Cubes().ToList();
		if (cubes.Count == 0)
			return new string[0];
		Vector3 origin = Cell(0, 0);
		List<int[]> places = cubes.Select(c => Place(c, origin)).ToList();
		int width = places.Max(p => p[0]) + 1;
		char[][] rows = Enumerable.Range(0, places.Max(p => p[1]) + 1).Select(r => new string('.', width).ToCharArray()).ToArray();
		string[] tags = Tags.Split(' ');
		for (int i = 0; i < cubes.Count; i++)
		{
			int tag = Array.IndexOf(tags, cubes[i].tag);
			rows[rows.Length - 1 - places[i][1]][places[i][0]] = tag < 0 ? '?' : Letters[tag];
		}
		return rows.Select(r => new string(r)).ToArray();
	}

	// The level, its texts, the GUI's labels and buttons, the sounds started since the last
	// screen, the board and the cube under the pointer.
	public static string Screen()
	{
		StringWriter screen = new StringWriter();
		screen.WriteLine($"== {Application.loadedLevelName}{(Ended ? " (not in this project)" : "")}, {Time.time:0.00} s");
		foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy && o.guiText != null))
			screen.WriteLine(o.guiText.text);
		foreach (string caption in GUI.drawn.Where(c => c != ""))
			screen.WriteLine(caption);
		foreach ((string clip, float volume) in AudioSource.played)
			screen.WriteLine($"sound: {clip}, volume {volume:0.##}");
		AudioSource.played.Clear();
		string[] board = Board();
		if (board.Length > 0)
		{
			screen.WriteLine("   " + string.Concat(Enumerable.Range(0, board[0].Length).Select(c => $"{c,3}")));
			for (int r = 0; r < board.Length; r++)
				screen.WriteLine($"{board.Length - 1 - r,3}" + string.Concat(board[r].Select(letter => $"{letter,3}")));
			screen.WriteLine(string.Join(", ", Letters.Zip(Tags.Split(' ')).Where(t => board.Any(row => row.Contains(t.First))).Select(t => t.First + " " + t.Second)));
		}
		if (pointed != null && pointed.activeInHierarchy)
			screen.WriteLine($"pointer: cube {string.Join(" ", Place(pointed, Cell(0, 0)))}, rotation {pointed.transform.eulerAngles}");
		return screen.ToString();
	}
}
