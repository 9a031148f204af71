// Stand-in for the native SDK's shared parts: the org.json.JSONObject the scripts build, the result
// object handed to the API listeners, the record of reports, and the SDK's saved data, kept in the
// Player's data folder (Application.persistentDataPath).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace NativeSdk
{
    [JavaClass("org.json.JSONObject")]
    public class JSONObject
    {
        public readonly JObject Value;
        public JSONObject(string json) { Value = JObject.Parse(json); }
        public string toString() => Value.ToString(Newtonsoft.Json.Formatting.None);
    }

    /// <summary>The result an API call hands to its listener's onSuccess.</summary>
    public class ApiResult
    {
        public int code;
        public string message = "success";
        public JSONObject data;
        public string strData = "";
    }

    public static class Native
    {
        static readonly List<string> _reports = new List<string>();

        /// <summary>Every report the game made, as "name detail".</summary>
        public static IReadOnlyList<string> Reports { get { lock (_reports) return _reports.ToArray(); } }

        public static void Report(string name, string detail)
        {
            lock (_reports) _reports.Add(name + " " + detail);
            Debug.Log($"[native] {name} {detail}");
        }

        static string StatePath => Path.Combine(Application.persistentDataPath, "native-sdk.json");

        /// <summary>The SDK's saved account: uid, archive and its version.</summary>
        public static JObject LoadState()
        {
            lock (_reports)
                return File.Exists(StatePath) ? JObject.Parse(File.ReadAllText(StatePath)) : new JObject();
        }

        public static void SaveState(JObject state)
        {
            lock (_reports) File.WriteAllText(StatePath, state.ToString());
        }

        public static void Succeed(AndroidJavaProxy listener, JObject data = null)
            => listener.Invoke("onSuccess", new ApiResult { data = data == null ? null : new JSONObject(data.ToString()) });
    }
}
