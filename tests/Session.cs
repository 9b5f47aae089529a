using System;
using System.IO;
using GameStart;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game as a user of the start does, with its own prefs file.
public sealed class Session
{
	public readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");

	public Session(string scene = null, string prefsJson = null)
	{
		if (prefsJson != null) File.WriteAllText(PrefsFile, prefsJson);
		Environment.SetEnvironmentVariable("PREFS_FILE", PrefsFile);
		Commands.Boot(scene);
	}

	public Session Do(params string[] commands)
	{
		foreach (var c in commands) Commands.Run(c);
		return this;
	}

	public string Show() => Commands.Show();
}
