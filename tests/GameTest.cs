using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts with a new stand-in world, no saved settings and nothing bought.</summary>
public abstract class GameTest
{
	protected GameTest()
	{
		Engine.Reset();
		PlayerPrefs.UseFile(null);
		Billing.Reset();
	}

	/// <summary>What the action printed: sounds, ads, device calls and loaded scenes.</summary>
	protected static string Output(Action action)
	{
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(old);
		}
		return w.ToString();
	}

	protected static string Run(params string[] commands)
	{
		return Output(() => Array.ForEach(commands, Program.Command));
	}

	protected static bool Drawn(string content)
	{
		return GUI.Drawn.Exists(e => e.Content == content);
	}
}
