// Stand-in for the phone's local-notification service: nothing is delivered; what is scheduled is printed as
// `push <time> <text>` and a cancel as `push cancel all`.
using System;
using System.Globalization;
using UnityStandIn;

public static class LocalNotification
{
    public static void Schedule(DateTime when, string text)
    {
        Output.Line("push " + when.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + " " + text);
    }

    public static void CancelAll()
    {
        Output.Line("push cancel all");
    }
}
