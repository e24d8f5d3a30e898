// Stand-in for UnityEngine.Debug (Unity engine): log lines to standard output, as the player's log.
using System;
using System.Globalization;

namespace UnityEngine
{
	public static class Debug
	{
		// Unity と同じく null は "Null"、bool は "True"/"False"
		static string Text(object message) => message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture);

		public static void Log(object message) => Console.WriteLine(Text(message));
		public static void LogFormat(string format, params object[] args) => Log(string.Format(CultureInfo.InvariantCulture, format, args));

		public static void LogWarning(object message) => Console.WriteLine("Warning: " + Text(message));

		public static void LogError(object message) => Console.WriteLine("Error: " + Text(message));

		public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);

		public static void Assert(bool condition)
		{
			if (!condition)
			{
				LogError("Assertion failed");
			}
		}
		public static void Assert(bool condition, object message)
		{
			if (!condition)
			{
				LogError("Assertion failed: " + Text(message));
			}
		}
	}
}
