// Stands in for the Firebase Analytics SDK: events are written as log lines.
using UnityEngine;

namespace Firebase
{
    namespace Analytics
    {
        public static class FirebaseAnalytics
        {
            public static void LogEvent(string name)
            {
                Debug.Log("Analytics event: " + name);
            }

            public static void LogEvent(string name, string parameter, int value)
            {
                Debug.Log("Analytics event: " + name + " " + parameter + "=" + value);
            }
        }
    }
}
