using System;
using System.Globalization;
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

// The device's language and region settings, from here until disposed.
public sealed class Culture : IDisposable
{
	readonly CultureInfo before = CultureInfo.CurrentCulture;

	public Culture(string name) { CultureInfo.CurrentCulture = new CultureInfo(name); }

	public void Dispose() => CultureInfo.CurrentCulture = before;
}
