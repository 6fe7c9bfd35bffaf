// Stand-in for the Unity engine's Debug: log messages written to standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Console.Out.WriteLine(Text(message)); }
		public static void LogFormat(string format, params object[] args) { Console.Out.WriteLine(string.Format(format, args)); }
		/// <summary>
		/// Severity exists here only as a text prefix on standard output, whereas Unity records it
		/// as the entry's log type.
		/// </summary>
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + Text(message)); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + Text(message)); }
		public static void LogException(Exception exception) { Console.Out.WriteLine("Exception: " + exception); }
	}
}
