// Stand-in for the Firebase Analytics SDK (Firebase.Analytics.FirebaseAnalytics, Parameter): no
// analytics service is reached; each event and user property is printed with Debug.Log.
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
	public class Parameter
	{
		internal readonly string name;
		internal readonly object value;

		public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }
		public Parameter(string parameterName, long parameterValue) { name = parameterName; value = parameterValue; }
		public Parameter(string parameterName, double parameterValue) { name = parameterName; value = parameterValue; }
	}

	public static class FirebaseAnalytics
	{
		public static void LogEvent(string name, params Parameter[] parameters)
		{
			Debug.Log("Analytics event " + name + " {" + string.Join(", ", parameters.Select(p => p.name + "=" + p.value)) + "}");
		}

		public static void SetUserProperty(string name, string property)
		{
			Debug.Log("Analytics user property " + name + " = " + property);
		}
	}
}
