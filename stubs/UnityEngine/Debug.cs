// Stand-in for UnityEngine's Debug (log lines written to the console).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Write(null, message);
		}

		public static void Log(object message, Object context)
		{
			Write(null, message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning: ", message);
		}

		public static void LogError(object message)
		{
			Write("Error: ", message);
		}

		public static void LogError(object message, Object context)
		{
			Write("Error: ", message);
		}

		private static void Write(string prefix, object message)
		{
			// The engine prints a null message as "Null".
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(prefix == null ? text : prefix + text);
		}
	}
}
