// A plain stand-in for the engine's analytics service (not the service): it sends nothing, it only records what it was asked.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        /// <summary>Names of the custom events asked for, in order.</summary>
        public static readonly List<string> CustomEvents = new List<string>();

        public static AnalyticsResult CustomEvent(string customEventName)
        {
            CustomEvents.Add(customEventName);
            return AnalyticsResult.Ok;
        }

        internal static void Clear() => CustomEvents.Clear();
    }
}
