using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Stand-in for the analytics service, which can't be had here: each event is logged with its
/// parameters, and kept in events.
/// </summary>
public static class Tracking
{
    public static readonly List<string> events = new List<string>();

    public static void RegisterEvent(string event_name, Dictionary<string, object> parameters)
    {
        RegisterEvent(event_name, parameters, true);
    }

    public static void RegisterEvent(string event_name, Dictionary<string, object> parameters, bool send_now)
    {
        var line = event_name + " " + string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value));
        events.Add(line);
        Debug.Log("Tracking: " + line + (send_now ? "" : " (queued)"));
    }
}
