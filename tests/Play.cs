using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as the example host does, and drives it with the host's commands.
/// </summary>
public static class Play
{
	/// <summary>
	/// A new start. Fresh: the saved prefs are dropped for the audio defaults, which AudioController
	/// keeps from an earlier start in the same process otherwise. The weather services go to the proxy; nothing listens on the default one.
	/// </summary>
	public static void Start(bool fresh = true, string proxy = "http://127.0.0.1:9")
	{
		Environment.SetEnvironmentVariable("HTTP_PROXY", proxy);
		if (fresh) File.Delete("PlayerPrefs.txt");
		Engine.Reset();
		if (fresh)
		{
			PlayerPrefs.SetInt("sounds_enabled", 1);
			PlayerPrefs.SetInt("music_enabled", 1);
			PlayerPrefs.SetFloat("sounds_volume", 1);
			PlayerPrefs.SetFloat("music_volume", 1);
		}
		Host.Start();
	}

	public static void Run(params string[] commands)
	{
		foreach (string command in commands) Host.Execute(command);
	}

	public static T Get<T>(string name) where T : Component
	{
		return Host.Find(name).GetComponent<T>();
	}

	public static bool Active(string name)
	{
		return Host.Find(name).activeInHierarchy;
	}

	/// <summary>Frames until the condition holds, at most the limit.</summary>
	public static void Until(Func<bool> condition, int limit = 3000)
	{
		for (int i = 0; i < limit && !condition(); i++) Run("frames 1");
		Assert.True(condition());
	}

	/// <summary>What the program prints while the action runs.</summary>
	public static string Output(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try { action(); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}
}
