// Stands in for Unity's Debug: the console lines go to PlayerLoop.Out, one line each.
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => PlayerLoop.Print("[log] " + Text(message));
		public static void LogWarning(object message) => PlayerLoop.Print("[warning] " + Text(message));
		public static void LogError(object message) => PlayerLoop.Print("[error] " + Text(message));

		// Unity writes "Null" for null and "null" for a destroyed object; line breaks show as \n.
		static string Text(object message)
		{
			if (message == null)
				return "Null";
			return message is Object o && o.m_Destroyed ? "null" : OneLine(message.ToString());
		}

		internal static string OneLine(string s) => (s ?? "").Replace("\r\n", "\n").Replace('\r', '\n').Replace("\n", "\\n");
	}
}
