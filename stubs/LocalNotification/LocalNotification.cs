// Stand-in for the LocalNotification plug-in: there is no notification tray here, so a scheduled
// notification is kept and printed, and clearing forgets them.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    static readonly Dictionary<int, string> _scheduled = new Dictionary<int, string>();

    public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor,
        string sound = null, bool vibrate = true, bool lights = true, bool bigIcon = true, string soundName = "",
        string channel = null, string channelName = "default")
    {
        _scheduled[id] = title;
        Debug.Log($"[Notification {id}] in {TimeSpan.FromMilliseconds(delayMs)}: {title} - {message}");
    }

    public static void ClearNotifications() => _scheduled.Clear();
}
