// Stand-in for the Firebase Analytics SDK: not the SDK; it sends nothing, it logs what it is asked
// while collection is enabled (collection starts disabled, and Engine.Reset disables it again).
// Log lines: "FirebaseAnalytics.<method> <arguments>", e.g. "FirebaseAnalytics.LogEvent login";
// the switch itself is always logged: "FirebaseAnalytics.SetAnalyticsCollectionEnabled True".
using System;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";
        public const string UserPropertySignUpMethod = "sign_up_method";

        private static bool collecting;

        static FirebaseAnalytics()
        {
            Engine.Resetting += () => collecting = false;
        }

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            collecting = enabled;
            Debug.Log("FirebaseAnalytics.SetAnalyticsCollectionEnabled " + enabled);
        }

        public static void SetUserProperty(string name, string property)
        {
            Log("SetUserProperty " + name + " " + property);
        }

        public static void SetMinimumSessionDuration(TimeSpan timeSpan)
        {
            Log("SetMinimumSessionDuration " + timeSpan);
        }

        public static void SetSessionTimeoutDuration(TimeSpan timeSpan)
        {
            Log("SetSessionTimeoutDuration " + timeSpan);
        }

        public static void LogEvent(string name)
        {
            Log("LogEvent " + name);
        }

        public static void SetCurrentScreen(string screenName, string screenClass)
        {
            Log("SetCurrentScreen " + screenName + " " + screenClass);
        }

        private static void Log(string what)
        {
            if (collecting)
            {
                Debug.Log("FirebaseAnalytics." + what);
            }
        }
    }
}
