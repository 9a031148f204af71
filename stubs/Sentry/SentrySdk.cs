// Stand-in for the Sentry calls SentryTest.cs makes (not the NuGet Sentry SDK's API): breadcrumbs
// are kept, and a captured message or event is printed with them.
using System.Collections.Generic;
using UnityEngine;

namespace Sentry
{
    public class SentryEvent
    {
        public readonly string message;
        public string level = "error";
        public SentryEvent(string message) { this.message = message; }
    }

    public static class SentrySdk
    {
        static readonly List<string> _breadcrumbs = new List<string>();

        public static void AddBreadcrumb(string message) => _breadcrumbs.Add(message);

        public static void CaptureMessage(string message) => CaptureEvent(new SentryEvent(message) { level = "info" });

        public static void CaptureEvent(SentryEvent e)
            => Debug.Log($"[Sentry {e.level}] {e.message} (breadcrumbs: {string.Join("; ", _breadcrumbs)})");
    }
}
