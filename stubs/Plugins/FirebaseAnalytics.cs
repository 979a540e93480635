// Stand-in for Firebase Analytics: each event or screen becomes one log line.
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
	public class Parameter
	{
		public readonly string Name;
		public readonly object Value;

		/// <summary>
		/// The real Parameter also takes a double; this stub accepts only strings and longs.
		/// </summary>
		public Parameter(string name, string value) { Name = name; Value = value; }
		public Parameter(string name, long value) { Name = name; Value = value; }
	}

	public static class FirebaseAnalytics
	{
		public static void LogEvent(string name, params Parameter[] parameters)
		{
			Debug.Log("Firebase: event " + name + string.Concat(parameters.Select(p => " " + p.Name + "=" + p.Value)));
		}

		public static void SetCurrentScreen(string screenName, string screenClass)
		{
			Debug.Log("Firebase: screen " + screenName + " (" + screenClass + ")");
		}
	}
}
