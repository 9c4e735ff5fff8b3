// Stand-in for the Unity engine's Debug (UnityEngine); not Unity's code.
using System;

namespace UnityEngine
{
	// Logs go to Application.logMessageReceived; with no listener errors go to Console.Error.
	public static class Debug
	{
		public static void Log(object message)
		{
			Send(Text(message), string.Empty, LogType.Log);
		}

		public static void LogWarning(object message)
		{
			Send(Text(message), string.Empty, LogType.Warning);
		}

		public static void LogError(object message)
		{
			Send(Text(message), string.Empty, LogType.Error);
		}

		public static void LogException(Exception exception)
		{
			if (exception == null)
			{
				Send("Null", string.Empty, LogType.Exception);
				return;
			}
			Send(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty, LogType.Exception);
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		static void Send(string condition, string stackTrace, LogType type)
		{
			// When a listener takes the message nothing is printed here, while Unity also writes
			// every message to its own log.
			if (Application.SendLog(condition, stackTrace, type))
				return;
			if (type == LogType.Error || type == LogType.Exception)
			{
				Console.Error.WriteLine(condition);
				if (stackTrace.Length > 0)
					Console.Error.WriteLine(stackTrace);
			}
		}
	}
}
