// A stand-in for the Unity engine's UnityEngine library, written from the game scripts' calls:
// the application, saved settings, the web and the camera.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}
		public static string dataPath
		{
			get { return Path.Combine(Directory.GetCurrentDirectory(), "Data"); }
		}
		public static string loadedLevelName { get; internal set; }

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
		}
		// At the end of the frame every object goes and the level's builder runs.
		public static void LoadLevel(string name)
		{
			Engine.nextLevel = name;
		}
	}

	// Saved settings: `key=value` lines in PlayerPrefs.txt in the working directory, or in the
	// file that the environment variable PLAYERPREFS names.
	public static class PlayerPrefs
	{
		static string Get(string key)
		{
			string file = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt";
			if (!File.Exists(file))
				return null;
			return File.ReadAllLines(file).Select(line => line.Split('=', 2))
				.Where(pair => pair.Length == 2 && pair[0].Trim() == key).Select(pair => pair[1].Trim()).LastOrDefault();
		}
		public static float GetFloat(string key, float defaultValue)
		{
			return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : defaultValue;
		}
		public static int GetInt(string key, int defaultValue)
		{
			return int.TryParse(Get(key), out int value) ? value : defaultValue;
		}
		public static string GetString(string key, string defaultValue)
		{
			return Get(key) ?? defaultValue;
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}
	}

	// A GET, or a POST of the form's fields, done before the constructor returns. The environment
	// variable WWW_SERVER (http://host:port) sends every request there, with the URL's path.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		public readonly bool isDone = true;
		public readonly float progress = 1;
		public readonly byte[] bytes = new byte[0];
		public readonly string text = "";
		public readonly string error;

		public WWW(string url) : this(url, null)
		{
		}
		public WWW(string url, WWWForm form)
		{
			string server = Environment.GetEnvironmentVariable("WWW_SERVER");
			if (!string.IsNullOrEmpty(server))
				url = server.TrimEnd('/') + new Uri(url).PathAndQuery;
			try
			{
				using HttpResponseMessage response = form == null ? client.GetAsync(url).Result
					: client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
				bytes = response.Content.ReadAsByteArrayAsync().Result;
				text = Encoding.UTF8.GetString(bytes);
				if (!response.IsSuccessStatusCode)
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
		}
	}

	// An orthographic camera looking along +z.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(o => (Camera)o.GetComponent(typeof(Camera))).FirstOrDefault(c => c != null); }
		}
		public Rect pixelRect
		{
			get { return new Rect(0, 0, Screen.width, Screen.height); }
		}
		float unitsPerPixel
		{
			get { return 2 * orthographicSize / Screen.height; }
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / unitsPerPixel + Screen.width / 2f, (p.y - c.y) / unitsPerPixel + Screen.height / 2f, p.z - c.z);
		}
	}
}
