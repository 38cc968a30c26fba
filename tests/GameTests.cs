/*
 * Plays whole games through the Play and Player helpers and checks the board, the screen text, the
 * sound lines in the output and the loaded level. Each test starts a game with Play.Game, often
 * repaints it with Play.Paint so the groups are known, then sends hover, click and wait commands
 * through Player.Run. Board lists the top row first while cells count rows from the bottom, so in
 * a 6-row board row r is string 5 - r; 'A' is Gray and '.' is an empty cell.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	static string Colours()
	{
		return string.Join(" ", Play.Tags.Where(t => GameObject.FindGameObjectsWithTag(t).Length > 0));
	}

	// Where the board's middle stands from the camera.
	static Vector3 Middle()
	{
		GameObject[] cubes = Player.Cubes().ToArray();
		// Centre of the cubes' bounding box in x and y, found by halving the sum of each minimum
		// and maximum, then taken relative to the camera.
		return new Vector3(cubes.Min(c => c.transform.position.x) + cubes.Max(c => c.transform.position.x), cubes.Min(c => c.transform.position.y) + cubes.Max(c => c.transform.position.y), 0) * 0.5f - Camera.main.transform.position;
	}

	static bool Shows(string name)
	{
		return Engine.objects.Any(o => o.name == name && o.activeInHierarchy);
	}

	[Theory]
	[InlineData("Level=0 TileSet=0", 6, "Red Blue Green", 0, "Light 0", true, true)]
	[InlineData("Level=2 TileSet=1 RelaxMode=1 Instructions=0", 10, "Red Blue Green Yellow Cyan", 1, "Light 0 Light 1", false, false)]
	[InlineData("Level=3 TileSet=4 Anihilation=1", 12, "Red Blue Green Yellow Cyan", 4, "Light 4", true, true)]
	public void TheSettingsChooseTheBoard(string settings, int size, string colours, int set, string lights, bool score, bool instructions)
	{
		Play.Game(settings);
		string[] board = Player.Board();
		Assert.Equal(size, board.Length);
		Assert.All(board, row => Assert.Equal(size, row.Length));
		Assert.DoesNotContain(board, row => row.Contains('.'));
		Assert.Equal(colours, Colours());
		Assert.All(Player.Cubes(), cube => Assert.Equal("Cube " + set + "(Clone)", cube.name));
		Assert.Equal(lights, string.Join(" ", Engine.objects.Where(o => o.name.StartsWith("Light") && o.activeInHierarchy).Select(o => o.name)));
		Assert.Equal((score, instructions), (Shows("Score"), Shows("Instructions")));
	}

	[Fact]
	public void AHoveredCubeTurnsAndStraightensOnceLeft()
	{
		Play.Game("Level=0");
		GameObject cube = Player.CubeAt(2, 2);
		Player.Run("hover 2 2");
		Player.Run("wait 0.5");
		float[] turns = { cube.transform.eulerAngles.x, cube.transform.eulerAngles.y, cube.transform.eulerAngles.z };
		// Folds each angle to its distance from 0, so 310 counts as 50; a zero middle value means
		// only one axis turned, by 50 to 53 degrees after half a second.
		float[] degrees = turns.Select(a => Math.Min(a, 360 - a)).OrderBy(a => a).ToArray();
		Assert.Equal(0, degrees[1]);
		Assert.InRange(degrees[2], 50, 53);
		Player.Run("hover 0 0");
		Assert.NotEqual(turns, new[] { cube.transform.eulerAngles.x, cube.transform.eulerAngles.y, cube.transform.eulerAngles.z });
		Player.Run("wait 1");
		// Vector3 equality is exact here, so the cube must come back to exactly zero and stay
		// there.
		Assert.Equal(Vector3.zero, cube.transform.eulerAngles);
		Player.Run("wait 1");
		Assert.Equal(Vector3.zero, cube.transform.eulerAngles);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AClickClearsAGroupAndTheBoardClosesUp(bool anihilation)
	{
		StringWriter output = Play.Game("Level=0 Anihilation=" + (anihilation ? 1 : 0));
		// Column 0 is all red and joins the red at (1, 0), a group of 7; the blue at (2, 2)
		// touches only greens, so that first click changes nothing.
		string[] rows = { "RBGBGA", "RGBGBA", "RBGBGB", "RGBGBG", "RBGBGB", "RRBGBG" };
		Play.Paint((c, r) => rows[5 - r][c]);
		Player.Run("click 2 2");
		Assert.Equal(rows, Player.Board());
		Assert.Contains("Score : 0", Player.Screen());
		Player.Run("click 0 0");
		string[] board = Player.Board();
		// The emptied column 0 is gone and the rest slide left; the old column 1 lost its bottom
		// cube, so its cubes fell one cell and left the top empty.
		Assert.Equal(new[] { ".GBGA", "BBGBA", "GGBGB", "BBGBG", "GGBGB", "BBGBG" }, board.Select(row => row.Substring(0, 5)));
		Assert.Equal(anihilation ? 5 : 6, board[0].Length);
		Assert.All(board, row => Assert.True(anihilation || "RBG".Contains(row[5])));
		string screen = output.ToString();
		// Seven cubes score 280 and write one pop each.
		Assert.Contains("Last : 280", screen);
		Assert.Contains("Score : 280", screen);
		Assert.Equal(7, screen.Split("sound: pop").Length - 1);
	}

	[Fact]
	public void TheBoardGrowsWithTheScore()
	{
		StringWriter output = Play.Game("Level=2");
		// A gray group of 50 fills columns 0 to 4; the only other match is the yellow pair at the
		// top of column 9.
		Play.Paint((c, r) => c < 5 ? 'A' : c == 9 && r > 7 ? 'Y' : (c + r) % 2 == 0 ? 'B' : 'G');
		Vector3 middle = Middle();
		Player.Run("click 0 0");
		Assert.Contains("Score : 6000", Player.Screen());
		string[] board = Player.Board();
		Assert.Equal(12, board.Length);
		Assert.Equal(new[] { "..........", ".........." }, board.Take(2).Select(row => row.Substring(0, 10)));
		Assert.All(board, row => Assert.Equal(12, row.Length));
		Assert.DoesNotContain(board.Skip(2), row => row.Contains('.'));
		// The camera zooms out and moves so the board's centre keeps its place relative to it.
		Assert.Equal(17.5f, Camera.main.orthographicSize);
		Assert.Equal(middle, Middle());
		Assert.Contains("sound: transition", output.ToString());
		Assert.Equal("Red Blue Green Yellow Cyan", Colours());
		Play.Paint((c, r) => c < 11 ? 'A' : 'B');
		Player.Run("click 0 0");
		Assert.Equal(16, Player.Board().Length);
		Assert.Equal("Red Blue Green Yellow Cyan Magenta", Colours());
	}

	[Theory]
	[InlineData("Anihilation=0", "GAME OVER", "Score : 80")]
	[InlineData("Anihilation=1", "BOARD CLEARED", "Score : 6440")]
	public void TheGameEndsWhenNoTwoNeighboursMatch(string settings, string banner, string score)
	{
		StringWriter output = Play.Game("Level=0 " + settings);
		// Anihilation=0 leaves a red pair at the top left of an alternating board, so one click
		// leaves no match; Anihilation=1 paints every cell red, so one click clears it all.
		Play.Paint((c, r) => settings.EndsWith('1') || r == 5 && c < 2 ? 'R' : (c + r) % 2 == 0 ? 'B' : 'G');
		GameObject radio = Play.Find("Radio");
		float clicked = Time.time;
		Player.Run("click 0 5");
		Assert.Equal("About", Application.loadedLevelName);
		Assert.InRange(Time.time - clicked, 3, 5);
		string ended = output.ToString().Split("== Game").Last();
		Assert.Contains(banner + "\n", ended);
		Assert.Contains(score + "\n", ended);
		Assert.Contains("sound: finish", ended);
		Assert.Contains("sound: " + banner.ToLower(), ended);
		Assert.False(radio.audio.isPlaying);
	}

	[Fact]
	public void TheTrialEndsAtTheTwentiethMove()
	{
		Play.Game("Level=0");
		for (int move = 1; move <= 20; move++)
		{
			Assert.Equal("Game", Application.loadedLevelName);
			// Each move gets a fresh red pair to click and a yellow pair that stays, so a match
			// remains and only the move count can end the game.
			Play.Paint((c, r) => c == 0 && r < 2 ? 'R' : c == 5 && r > 3 ? 'Y' : (c + r) % 2 == 0 ? 'B' : 'G');
			Player.Run("click 0 0");
		}
		Assert.Equal("About", Application.loadedLevelName);
		Assert.False(GUIAbout.unlocked);
	}
}
