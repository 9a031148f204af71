// Stand-in for the native game-service kit (com.garvemex.gsdk.GARRIVAN) and its BasicAPI: init,
// sign-in, the saved archive and the reports. Sign-in answers with a uid (made once and kept), the
// game's base configuration (BaseConfig.json beside this file) and the archive last saved by
// updateArchiveInfo. Nothing goes over the network.
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace NativeSdk
{
    [JavaClass("com.garvemex.gsdk.InitParam")]
    public class InitParam
    {
        public string chn, host, debugHost, resourceHost;
        public bool debug;
    }

    [JavaClass("com.garvemex.gsdk.AdInitParam")]
    public class AdInitParam
    {
        public bool debug;
        public string channel;
    }

    [JavaClass("com.garvemex.gsdk.api.StatEventParam")]
    public class StatEventParam
    {
        public string action;
        public long timestamp;
        public JSONObject ext;
    }

    [JavaClass("com.garvemex.gsdk.GARRIVAN")]
    public static class Garrivan
    {
        static InitParam _param;
        static bool _agreed;

        public static void init(InitParam param, LWPlayerActivity activity)
        {
            _param = param;
            Native.Report("init", param.chn);
        }

        public static void onUserAgreed(LWPlayerActivity activity)
        {
            _agreed = true;
            Native.Report("user_agreed", "");
        }

        public static void login(AndroidJavaProxy listener)
        {
            if (_param == null || !_agreed)
            {
                listener.Invoke("onFail", -1, "not initialised");
                return;
            }
            JObject state = Native.LoadState();
            if (state["uid"] == null)
            {
                state["uid"] = Guid.NewGuid().ToString("N");
                state["version"] = 0;
                state["archive"] = null;
                Native.SaveState(state);
            }
            var data = new JObject
            {
                ["uid"] = state["uid"],
                ["game_conf"] = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "NativeSdk", "BaseConfig.json"))),
                ["archive"] = state["archive"],
                ["version"] = state["version"]
            };
            Native.Report("login", (string)state["uid"]);
            Native.Succeed(listener, data);
        }

        public static void updateArchiveInfo(JSONObject archive, int version, bool useClientVersion, AndroidJavaProxy listener)
        {
            JObject state = Native.LoadState();
            state["archive"] = archive.Value;
            state["version"] = version;
            Native.SaveState(state);
            Native.Report("archive_saved", "version " + version);
            Native.Succeed(listener);
        }

        public static void reportUserGuide(int guideId, AndroidJavaProxy listener)
        {
            Native.Report("user_guide", guideId.ToString());
            Native.Succeed(listener);
        }

        public static void reportEnterStage(int stage, AndroidJavaProxy listener)
        {
            Native.Report("enter_stage", stage.ToString());
            Native.Succeed(listener);
        }

        public static void reportEndStage(int stage, int status, int continueTimes, int operateTimes, int costTime,
            AndroidJavaProxy listener)
        {
            Native.Report("end_stage", $"{stage} status {status} continue {continueTimes} operate {operateTimes} cost {costTime}");
            Native.Succeed(listener);
        }

        // This build is the newest there is: no forced update, nothing to download.
        public static void checkAndroidUpdate(AndroidJavaProxy listener)
            => Native.Succeed(listener, new JObject { ["force_update"] = 0, ["download_url"] = "", ["description"] = new JArray() });

        public static void verifyApkSign(AndroidJavaProxy listener) => Native.Succeed(listener);
    }

    [JavaClass("com.garvemex.gsdk.api.BasicAPI")]
    public static class BasicAPI
    {
        public static void reportEvent(StatEventParam param, string type, AndroidJavaProxy listener)
        {
            Native.Report("event", $"{type} {param.action} {param.ext.toString()}");
            Native.Succeed(listener);
        }
    }
}
