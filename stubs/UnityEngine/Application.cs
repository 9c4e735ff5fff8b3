// Stand-in for the Unity engine's Application and LogType (UnityEngine); not Unity's code.
using System;
using System.IO;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		// Every Debug.Log* line goes here.
		public static event LogCallback logMessageReceived;

		static string dataPath;

		// The host runs like the editor's player.
		public static bool isEditor
		{
			get { return true; }
		}

		// Kept only; the host decides how fast frames run. -1 = platform default.
		public static int targetFrameRate { get; set; } = -1;

		// The setter is not a Unity API (the host and tests choose the folder; null = default).
		// Default: env var GAME_DATA_DIR, else <home>/.local/share/tapcrush.
		public static string persistentDataPath
		{
			get
			{
				if (dataPath != null)
					return dataPath;
				string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (!string.IsNullOrEmpty(env))
					return env;
				string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
				if (string.IsNullOrEmpty(home))
					home = Environment.GetEnvironmentVariable("HOME") ?? ".";
				return Path.Combine(home, ".local", "share", "tapcrush");
			}
			set
			{
				dataPath = value;
			}
		}

		// Not a Unity API: raises logMessageReceived; false when nobody listens.
		// A listener that throws is reported on Console.Error and the others still run.
		internal static bool SendLog(string condition, string stackTrace, LogType type)
		{
			LogCallback handlers = logMessageReceived;
			if (handlers == null)
				return false;
			foreach (LogCallback h in handlers.GetInvocationList())
			{
				try
				{
					h(condition, stackTrace, type);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("log listener failed: " + e);
				}
			}
			return true;
		}
	}
}
