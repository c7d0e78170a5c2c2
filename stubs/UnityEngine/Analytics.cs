// Stand-in for Unity Analytics (UnityEngine.Analytics): no server; each custom event is printed as
// `analytics <event> <key>=<value> ...` and reported sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityStandIn;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, null);
        }

        /// <summary>
        /// Always prints and returns Ok; Unity sends the event to its service and can return
        /// failures.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            StringBuilder line = new StringBuilder("analytics " + customEventName);
            if (eventData != null)
                foreach (KeyValuePair<string, object> pair in eventData)
                    line.Append(' ').Append(pair.Key).Append('=').Append(Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            Output.Line(line.ToString());
            return AnalyticsResult.Ok;
        }
    }
}
