using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

// Starts the player with a settings file and the game's version files served on this machine.
static class Play
{
	public static readonly string[] Tags = "Red Blue Green Yellow Cyan Magenta Orange Purple Gray".Split(' ');
	public static readonly Dictionary<string, string> served = new Dictionary<string, string>();
	public static readonly List<string> asked = new List<string>();
	static readonly string prefs = Path.Combine(Path.GetTempPath(), "PlayerPrefs-" + Guid.NewGuid() + ".txt");
	static readonly string server = Serve();

	static string Serve()
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		string address = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		HttpListener http = new HttpListener();
		http.Prefixes.Add(address);
		http.Start();
		Task.Run(() =>
		{
			while (true)
			{
				HttpListenerContext call = http.GetContext();
				lock (asked)
					asked.Add(call.Request.Url.AbsolutePath);
				byte[] body = Encoding.UTF8.GetBytes(served.GetValueOrDefault(call.Request.Url.AbsolutePath, ""));
				call.Response.StatusCode = served.ContainsKey(call.Request.Url.AbsolutePath) ? 200 : 404;
				call.Response.OutputStream.Write(body);
				call.Response.Close();
			}
		});
		return address;
	}

	// The settings as "Key=value Key=value"; the intro's first 2 seconds have run on return.
	public static StringWriter Start(string settings, string major = "7")
	{
		served["/Kubix/downloads/version.txt"] = "3.1.0.0";
		served["/Kubix/downloads/mayorversion.txt"] = major;
		asked.Clear();
		File.WriteAllText(prefs, settings.Replace(' ', '\n'));
		Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
		Environment.SetEnvironmentVariable("WWW_SERVER", server);
		StringWriter output = new StringWriter();
		Player.output = output;
		Player.Start();
		return output;
	}

	// Starts a locked game with these settings, through the intro.
	public static StringWriter Game(string settings)
	{
		StringWriter output = Start(settings);
		Player.Run("wait 3");
		Xunit.Assert.Equal("Game", Application.loadedLevelName);
		return output;
	}

	// Sets the tag of the cube in each cell of the board to the colour of that letter.
	public static void Paint(Func<int, int, char> letter)
	{
		string[] board = Player.Board();
		for (int r = 0; r < board.Length; r++)
			for (int c = 0; c < board[0].Length; c++)
				if (Player.CubeAt(c, r) is GameObject cube)
					cube.tag = Tags["RBGYCMOPA".IndexOf(letter(c, r))];
	}

	public static GameObject Find(string name)
	{
		return Engine.objects.First(o => o.name == name);
	}
}
