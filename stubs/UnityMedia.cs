// Stand-in for Unity's sound, drawing, camera, input, web and prefs classes. Sound and drawing hold
// state only: nothing plays or renders. Only the members the scripts and the example host call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public bool isPlaying;
		bool paused;

		public void Play() { isPlaying = true; paused = false; }
		public void Pause() { paused = isPlaying; isPlaying = false; }
		public void UnPause() { isPlaying |= paused; paused = false; }
		public void Stop() { isPlaying = paused = false; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			Console.WriteLine(FormattableString.Invariant($"sound {clip.name} at volume {volume}"));
		}
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
		public readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetTrigger(string name) { parameters[name] = true; }
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
		public int sortingOrder;
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5, aspect = 16f / 9f;
		public int pixelHeight = 1080;

		public static Camera main
		{
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(camera => camera.tag == "MainCamera"); }
		}

		/// <summary>Screen pixels from the bottom left corner to world units.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float units = 2f * orthographicSize / pixelHeight;
			return transform.position + new Vector3((position.x - pixelHeight * aspect / 2f) * units, (position.y - pixelHeight / 2f) * units);
		}
	}

	public enum TouchPhase { Began, Moved, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		/// <summary>Set by the host for each frame.</summary>
		public static Touch[] touches = new Touch[0];
	}

	/// <summary>An HTTP GET, done when it is made. It follows the HTTP_PROXY setting.</summary>
	public class WWW : IDisposable
	{
		public string text, error;

		public WWW(string url)
		{
			string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
			HttpClientHandler handler = new HttpClientHandler { UseProxy = proxy != null, Proxy = proxy == null ? null : new WebProxy(proxy) };
			using (HttpClient client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) })
			{
				try
				{
					HttpResponseMessage response = client.GetAsync(url).Result;
					text = response.Content.ReadAsStringAsync().Result;
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e)
				{
					error = e.GetBaseException().Message;
				}
			}
		}

		/// <summary>Nothing is held: the request was done and its client closed in the constructor.</summary>
		public void Dispose() { }
	}

	/// <summary>Kept in a plain text file in the working directory, a key=value line each.</summary>
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		internal static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(file))
						foreach (string line in File.ReadAllLines(file))
							values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { return HasKey(key) ? int.Parse(Values[key], CultureInfo.InvariantCulture) : 0; }
		public static float GetFloat(string key) { return HasKey(key) ? float.Parse(Values[key], CultureInfo.InvariantCulture) : 0; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void Save() { File.WriteAllLines(file, Values.Select(pair => pair.Key + "=" + pair.Value)); }
	}
}
