/*
 * Bridges Unity C# code to a native Android SDK through Unity's JNI helpers (AndroidJavaClass,
 * AndroidJavaObject, AndroidJavaProxy). init stores static handles to three Java classes and runs
 * the SDK and ad-module initialisation on the Android UI thread; it returns a Task that completes
 * once both have run, and every other call that uses those handles depends on it having run first.
 * Each public method wraps the caller's delegates in a proxy listener that implements a Java
 * interface, gets Unity's current activity, and posts the Java call with runOnUiThread, so it
 * returns before the Java work happens and results arrive later through the delegates. Banner and
 * native ad objects created on the Java side are kept in two static Hashtables under generated
 * string keys, which are handed back through CallBack and used by the later load, show and close
 * calls. recordLoadingTimeStart and recordLoadingTimeEnd share one static start timestamp and must
 * be called in that order.
 */
using System;
using System.Collections;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace GARRIVAN
{
    /// <summary>
    /// Every member is static, so the Java handles, ad tables, counters and loading timestamp are
    /// shared by the whole process.
    /// </summary>
    public class UnityWrapper
    {
        /// <summary>
        /// Maps keys such as "key1" to the Java banner objects returned by createBanner; entries
        /// are added inside a UI-thread runnable, and closeBannerAd only hides a banner, so a key
        /// stays valid after closing.
        /// </summary>
        private static Hashtable _bannerHashtable = new Hashtable();
        /// <summary>
        /// Incremented before each key is built, so the first banner gets "key1"; it is independent
        /// of _nativeNum, so both tables can hold a "key1".
        /// </summary>
        private static int _bannerNum = 0;
        /// <summary>
        /// Same scheme as _bannerHashtable, for the Java objects returned by createNative.
        /// </summary>
        private static Hashtable _nativeHashtable = new Hashtable();
        private static int _nativeNum = 0;

        /// <summary>
        /// data is an empty JObject, not null, when the Java result carries no data; the ad
        /// listeners always pass code 0, an empty JObject and an empty strData.
        /// </summary>
        public delegate void Success(int code, string msg, JObject data, string strData);

        public delegate void Fail(int code, string msg);

        /// <summary>
        /// Receives the generated banner or native key that later calls must pass back.
        /// </summary>
        public delegate void CallBack(string key);

        /// <summary>
        /// The banner and native listeners call these per-event delegates with code 0 and a fixed
        /// message; only the error delegate carries the code and message from the Java side.
        /// </summary>
        public delegate void LoadCallBack(int code, string msg);

        public delegate void ShowCallBack(int code, string msg);

        public delegate void CloseCallBack(int code, string msg);

        public delegate void ClickCallBack(int code, string msg);

        public delegate void ErrorCallBack(int code, string msg);

        /// <summary>
        /// Null until init runs; every method that uses these handles inside its runnable depends
        /// on init having been called earlier.
        /// </summary>
        private static AndroidJavaClass _GARRIVANClass;
        private static AndroidJavaClass _AdModuleClass;
        private static AndroidJavaClass _BasicAPIClass;


        /// <summary>
        /// Implements the same Java interface as IAPICallListener and parses results the same way;
        /// it differs only in posting prepareVideoAd before it reports success.
        /// </summary>
        private class ILOGINAPICallListener : AndroidJavaProxy
        {
            private Success _success;
            private Fail _fail;

            /// <summary>
            /// The base constructor names the Java interface; Unity sends each interface call to
            /// the public method here with the same name and compatible parameters, so these method
            /// names and signatures must match the Java side exactly.
            /// </summary>
            public ILOGINAPICallListener(Success success, Fail fail) : base("com.garvemex.gsdk.api.IAPICallListener")
            {
                _success = success;
                _fail = fail;
            }

            /// <summary>
            /// Reads the Java result object's fields by name, turns its data field into a JObject
            /// through its toString text, and then hands everything to the caller's Success
            /// delegate.
            /// </summary>
            public void onSuccess(AndroidJavaObject androidJavaObject)
            {
                JObject data = new JObject();
                // When the Java data field is null, the caller gets the empty JObject made just
                // above.
                if (androidJavaObject.Get<AndroidJavaObject>("data") != null)
                {
                    string str = androidJavaObject.Get<AndroidJavaObject>("data").Call<String>("toString");
                    UnityEngine.Debug.Log(str);
                    // The cast to JObject only succeeds when the text is a JSON object; a JSON
                    // array or a scalar would make it throw before any delegate runs.
                    data = (JObject)JsonConvert.DeserializeObject(str);
                }

                // Field names must match the Java result class; Get reads them by reflection.
                int code = androidJavaObject.Get<int>("code");
                string msg = androidJavaObject.Get<string>("message");
                string strData = androidJavaObject.Get<string>("strData");

                // Only posts work to the UI thread, so the caller's success delegate below usually
                // runs before the ads are actually prepared.
                prepareVideoAd();

                _success(code, msg, data, strData);
            }

            /// <summary>
            /// Failures pass through unchanged, with no parsing.
            /// </summary>
            public void onFail(int code, string msg)
            {
                _fail(code, msg);
            }
        }

        /// <summary>
        /// Generic result listener shared by the archive, report, update-check, sign-check and
        /// login-style calls; it converts the result exactly as the login listener does, without
        /// preparing ads.
        /// </summary>
        private class IAPICallListener : AndroidJavaProxy
        {
            private Success _success;
            private Fail _fail;

            public IAPICallListener(Success success, Fail fail) : base("com.garvemex.gsdk.api.IAPICallListener")
            {
                _success = success;
                _fail = fail;
            }

            public void onSuccess(AndroidJavaObject androidJavaObject)
            {
                JObject data = new JObject();
                if (androidJavaObject.Get<AndroidJavaObject>("data") != null)
                {
                    string str = androidJavaObject.Get<AndroidJavaObject>("data").Call<String>("toString");
                    UnityEngine.Debug.Log(str);
                    data = (JObject)JsonConvert.DeserializeObject(str);
                }

                int code = androidJavaObject.Get<int>("code");
                string msg = androidJavaObject.Get<string>("message");
                string strData = androidJavaObject.Get<string>("strData");

                _success(code, msg, data, strData);
            }

            public void onFail(int code, string msg)
            {
                _fail(code, msg);
            }
        }

        /// <summary>
        /// Reports success when the splash ad is shown; the loaded, close and click events reach no
        /// caller delegate.
        /// </summary>
        private class ISplashAdListener : AndroidJavaProxy
        {
            private Success _success;
            private Fail _fail;

            public ISplashAdListener(Success success, Fail fail) : base("com.garvemex.gsdk.ad.ISplashAdListener")
            {
                _success = success;
                _fail = fail;
            }

            public void onAdLoaded(AndroidJavaObject androidJavaObject)
            {
            }

            public void onAdShow(AndroidJavaObject androidJavaObject)
            {
                JObject data = new JObject();
                int code = 0;
                // A fixed message with code 0; the Java ad object is not inspected.
                string msg = "播放成功";
                string strData = "";
                _success(code, msg, data, strData);
            }

            public void onAdClose(AndroidJavaObject androidJavaObject)
            {
            }

            public void onAdClick(AndroidJavaObject androidJavaObject)
            {
            }

            public void onError(AndroidJavaObject androidJavaObject, int code, string msg)
            {
                _fail(code, msg);
            }
        }

        /// <summary>
        /// Reports success as soon as the full-screen video is shown, not when it finishes; the
        /// skip, complete, close and click events reach no caller delegate.
        /// </summary>
        private class IFullScreenVideoAdListener : AndroidJavaProxy
        {
            private Success _success;
            private Fail _fail;

            public IFullScreenVideoAdListener(Success success, Fail fail) : base(
                "com.garvemex.gsdk.ad.IFullScreenVideoAdListener")
            {
                _success = success;
                _fail = fail;
            }

            public void onAdLoaded(AndroidJavaObject androidJavaObject)
            {
            }

            public void onAdShow(AndroidJavaObject androidJavaObject)
            {
                // Same fixed success payload as the splash listener.
                JObject data = new JObject();
                int code = 0;
                string msg = "播放成功";
                string strData = "";
                _success(code, msg, data, strData);
            }

            public void onAdClose(AndroidJavaObject androidJavaObject)
            {
            }

            public void onAdClick(AndroidJavaObject androidJavaObject)
            {
            }

            public void onAdSkip(AndroidJavaObject androidJavaObject)
            {
            }

            public void onAdComplete(AndroidJavaObject androidJavaObject)
            {
            }

            public void onError(AndroidJavaObject androidJavaObject, int code, string msg)
            {
                _fail(code, msg);
            }
        }

        /// <summary>
        /// Reports success only when the interaction ad is closed; show, click and loaded reach no
        /// caller delegate.
        /// </summary>
        private class IInteractionAdListener : AndroidJavaProxy
        {
            private Success _success;
            private Fail _fail;

            public IInteractionAdListener(Success success, Fail fail) : base("com.garvemex.gsdk.ad.IInteractionAdListener")
            {
                _success = success;
                _fail = fail;
            }

            public void onAdLoaded(AndroidJavaObject androidJavaObject)
            {
            }

            public void onAdShow(AndroidJavaObject androidJavaObject)
            {
            }

            public void onAdClose(AndroidJavaObject androidJavaObject)
            {
                // Code 0 with a fixed close message and empty data.
                JObject data = new JObject();
                int code = 0;
                string msg = "关闭成功";
                string strData = "";
                _success(code, msg, data, strData);
            }

            public void onAdClick(AndroidJavaObject androidJavaObject)
            {
            }

            public void onError(AndroidJavaObject androidJavaObject, int code, string msg)
            {
                _fail(code, msg);
            }
        }

        /// <summary>
        /// Reports success when the reward video is closed; the verify flag given to onAdVerify is
        /// not looked at, so success does not depend on it.
        /// </summary>
        private class IRewardVideoAdListener : AndroidJavaProxy
        {
            private Success _success;
            private Fail _fail;

            public IRewardVideoAdListener(Success success, Fail fail) : base("com.garvemex.gsdk.ad.IRewardVideoAdListener")
            {
                _success = success;
                _fail = fail;
            }

            public void onAdLoaded(AndroidJavaObject androidJavaObject)
            {
            }

            public void onAdShow(AndroidJavaObject androidJavaObject)
            {
            }

            public void onAdVerify(AndroidJavaObject androidJavaObject, bool verify)
            {
            }

            public void onAdClose(AndroidJavaObject androidJavaObject)
            {
                // Code 0, a fixed message, empty data and an empty strData, whatever happened
                // during playback.
                JObject data = new JObject();
                int code = 0;
                string msg = "播放成功";
                string strData = "";
                _success(code, msg, data, strData);
            }

            public void onAdClick(AndroidJavaObject androidJavaObject)
            {
            }

            public void onAdComplete(AndroidJavaObject androidJavaObject)
            {
            }

            public void onError(AndroidJavaObject androidJavaObject, int code, string msg)
            {
                _fail(code, msg);
            }
        }

        /// <summary>
        /// Maps banner events onto separate delegates instead of Success/Fail; createBanner calls
        /// the key callback itself, not this listener.
        /// </summary>
        private class IBannerAdListener : AndroidJavaProxy
        {
            private CallBack _callBack;
            private LoadCallBack _loadCallBack;
            private ShowCallBack _showCallBack;
            private CloseCallBack _closeCallBack;
            private ErrorCallBack _errorCallBack;

            public IBannerAdListener(CallBack callBack, LoadCallBack loadCallBack, ShowCallBack showCallBack,
                CloseCallBack closeCallBack,
                ErrorCallBack errorCallBack) : base(
                "com.garvemex.gsdk.ad.IBannerAdListener")
            {
                _callBack = callBack;
                _loadCallBack = loadCallBack;
                _showCallBack = showCallBack;
                _closeCallBack = closeCallBack;
                _errorCallBack = errorCallBack;
            }

            /// <summary>
            /// Load, show and close each go to their own delegate with code 0 and a fixed message.
            /// </summary>
            public void onAdLoaded(AndroidJavaObject androidJavaObject)
            {
                var code = 0;
                var msg = "banner 加载成功";
                _loadCallBack(code, msg);
            }

            public void onAdShow(AndroidJavaObject androidJavaObject)
            {
                var code = 0;
                var msg = "banner 展示成功";
                _showCallBack(code, msg);
            }

            public void onAdClose(AndroidJavaObject androidJavaObject)
            {
                var code = 0;
                var msg = "banner 关闭成功";
                _closeCallBack(code, msg);
            }

            /// <summary>
            /// Banner clicks produce no caller callback; the native listener, by contrast, forwards
            /// clicks.
            /// </summary>
            public void onAdClick(AndroidJavaObject androidJavaObject)
            {
            }

            /// <summary>
            /// Errors keep the Java code and message.
            /// </summary>
            public void onError(AndroidJavaObject androidJavaObject, int code, string msg)
            {
                _errorCallBack(code, msg);
            }
        }

        /// <summary>
        /// Like the banner listener, plus a click delegate.
        /// </summary>
        private class INativeAdListener : AndroidJavaProxy
        {
            private CallBack _callBack;
            private LoadCallBack _loadCallBack;
            private ShowCallBack _showCallBack;
            private CloseCallBack _closeCallBack;
            private ClickCallBack _clickCallBack;
            private ErrorCallBack _errorCallBack;

            public INativeAdListener(CallBack callBack, LoadCallBack loadCallBack, ShowCallBack showCallBack,
                CloseCallBack closeCallBack, ClickCallBack clickCallBack,
                ErrorCallBack errorCallBack) : base(
                "com.garvemex.gsdk.ad.INativeAdListener")
            {
                _callBack = callBack;
                _loadCallBack = loadCallBack;
                _showCallBack = showCallBack;
                _closeCallBack = closeCallBack;
                _clickCallBack = clickCallBack;
                _errorCallBack = errorCallBack;
            }

            public void onAdLoaded(AndroidJavaObject androidJavaObject)
            {
                var code = 0;
                var msg = "原生广告加载成功";
                _loadCallBack(code, msg);
            }

            public void onAdShow(AndroidJavaObject androidJavaObject)
            {
                var code = 0;
                var msg = "原生广告展示成功";
                _showCallBack(code, msg);
            }

            public void onAdClose(AndroidJavaObject androidJavaObject)
            {
                var code = 0;
                var msg = "原生广告关闭成功";
                _closeCallBack(code, msg);
            }

            /// <summary>
            /// Clicks are forwarded with code 0 and a fixed message.
            /// </summary>
            public void onAdClick(AndroidJavaObject androidJavaObject)
            {
                var code = 0;
                var msg = "原生广告点击成功";
                _clickCallBack(code, msg);
            }

            public void onError(AndroidJavaObject androidJavaObject, int code, string msg)
            {
                _errorCallBack(code, msg);
            }
        }

        /// <summary>
        /// Result listener for autoRunFeed; on success it replaces the Java code and message with
        /// its own.
        /// </summary>
        private class IAutoFeedListener : AndroidJavaProxy
        {
            private Success _success;
            private Fail _fail;

            public IAutoFeedListener(Success success, Fail fail) : base(
                "com.garvemex.gsdk.ad.IAutoFeedListener")
            {
                _success = success;
                _fail = fail;
            }

            public void onSuccess(int code, string msg)
            {
                JObject data = new JObject();
                // Overwrites the incoming code and msg, so the caller always sees 0 and the fixed
                // text, whatever Java reported.
                code = 0;
                msg = "自动加载成功";
                string strData = "";
                _success(code, msg, data, strData);
            }

            public void onError(int code, string msg)
            {
                _fail(code, msg);
            }
        }

        /// <summary>
        /// Must be called, and its Task awaited, before the other methods: it assigns the static
        /// class handles and completes the Task only after both Java init calls have returned on
        /// the UI thread.
        /// </summary>
        public static Task init(string chn, bool debug,
            string host, string debugHost, string resourceHost)
        {
            _GARRIVANClass = new AndroidJavaClass("com.garvemex.gsdk.GARRIVAN");
            _AdModuleClass = new AndroidJavaClass("com.garvemex.gsdk.ad.AdModule");
            _BasicAPIClass = new AndroidJavaClass("com.garvemex.gsdk.api.BasicAPI");

            // The Java InitParam fields are set by name from the caller's arguments.
            AndroidJavaObject paramObject = new AndroidJavaObject("com.garvemex.gsdk.InitParam");
            paramObject.Set<string>("chn", chn);
            paramObject.Set<bool>("debug", debug);
            paramObject.Set<string>("host", host);
            paramObject.Set<string>("debugHost", debugHost);
            paramObject.Set<string>("resourceHost", resourceHost);

            // The ad-module parameters are fixed here (debug false, channel "home"), independent
            // of the debug flag passed in.
            AndroidJavaObject adObject = new AndroidJavaObject("com.garvemex.gsdk.AdInitParam");
            adObject.Set<bool>("debug", false);
            adObject.Set<string>("channel", "home");

            // Lets callers await completion of work that runs later on the Android UI thread.
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            // The same activity object is passed to both Java init calls inside the runnable.
            AndroidJavaObject activity =
                new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                // _GARRIVANClass and _AdModuleClass are assigned above, before this runnable is
                // posted. Every other method here dereferences them, so init must be called first.
                _GARRIVANClass.CallStatic("init", paramObject, activity);
                _AdModuleClass.CallStatic("init", adObject, activity);
                tcs.SetResult(true);
            }));
            // Returned at once; it is still pending until the runnable has run.
            return tcs.Task;
        }

        /// <summary>
        /// Starts login through the login listener, so a successful login also triggers
        /// prepareVideoAd before success is reported.
        /// </summary>
        public static void login(Success success, Fail fail)
        {
            ILOGINAPICallListener listener = new ILOGINAPICallListener(success, fail);
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                _GARRIVANClass.CallStatic("login", listener);
            }));
        }

        /// <summary>
        /// Asks the ad module singleton to prepare every video ad; nothing reports back to the
        /// caller.
        /// </summary>
        public static void prepareVideoAd()
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidJavaObject adModuleObject =
                    _AdModuleClass.CallStatic<AndroidJavaObject>("getInstance");
                adModuleObject.Call("prepareAllVideoAd");
            }));
        }

        /// <summary>
        /// Serialises archiveObj to JSON text and rebuilds it as a Java JSONObject, then sends it
        /// with the version and flag; the result goes to success or fail.
        /// </summary>
        public static void updateArchiveInfo(JObject archiveObj, int version, bool useClientVersion, Success success,
            Fail fail)
        {
            String gamerInfoJsonString = archiveObj.ToString();
            IAPICallListener listener = new IAPICallListener(success, fail);

            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            // Built on the calling thread before posting, so malformed JSON fails here,
            // synchronously, rather than on the UI thread.
            AndroidJavaObject archiveInfo = new AndroidJavaObject("org.json.JSONObject", gamerInfoJsonString);
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                _GARRIVANClass.CallStatic("updateArchiveInfo", archiveInfo, version, useClientVersion, listener);
            }));
        }

        /// <summary>
        /// Whole seconds since the Unix epoch, set by recordLoadingTimeStart and read by
        /// recordLoadingTimeEnd; it stays 0 until a start is recorded.
        /// </summary>
        private static long _loadingTimestamp = 0;

        public static void recordLoadingTimeStart()
        {
            // Seconds are counted from 1970-01-01 UTC, so the start is also the epoch timestamp the
            // event reports. Start and end use the same clock.
            TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1);
            _loadingTimestamp = (long)timeSpan.TotalSeconds;
        }

        /// <summary>
        /// Computes the elapsed whole seconds since the last recordLoadingTimeStart and reports it
        /// as a TIME_COST event; the cost argument is not part of the report.
        /// </summary>
        public static void recordLoadingTimeEnd(bool isFirstLoad, int result, int cost, Success success, Fail fail)
        {
            TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1);
            // The cast truncates, so 1000.9 seconds becomes 1000; both ends truncate the same way.
            long currentTimestamp = (long)timeSpan.TotalSeconds;

            JObject jObject = new JObject();

            IAPICallListener listener = new IAPICallListener(success, fail);
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaObject statEventParam = new AndroidJavaObject("com.garvemex.gsdk.api.StatEventParam");

            // Example: start at 1000 and end at 1012 give diffTime 12. If no start was recorded,
            // _loadingTimestamp is 0 and diffTime is the whole current epoch time.
            long diffTime = currentTimestamp - _loadingTimestamp;
            // isFirstLoad picks "loading_1st" or "loading_2nd"; the two branches below set action
            // either way.
            String action = "loading_1st";
            if (isFirstLoad)
            {
                action = "loading_1st";
            }
            else
            {
                action = "loading_2nd";
            }

            // ext becomes {"cost": diffTime, "result": result} and is parsed into a Java
            // JSONObject for the event.
            jObject.Add("cost", diffTime);
            jObject.Add("result", result);
            String ext = jObject.ToString();
            AndroidJavaObject extObject = new AndroidJavaObject("org.json.JSONObject", ext);
            statEventParam.Set("action", action);
            // The event timestamp is the start time, not the end time.
            statEventParam.Set("timestamp", _loadingTimestamp);
            statEventParam.Set("ext", extObject);
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                // The event goes through the BasicAPI class handle set by init.
                _BasicAPIClass.CallStatic("reportEvent", statEventParam, "TIME_COST", listener);
            }));
        }


        private static Hashtable _commonTimeCostHashtable = new Hashtable();

        /// <summary>
        /// Sends the guide id; the outcome reaches success or fail through the generic listener.
        /// </summary>
        public static void reportUserGuide(int guideId, Success success, Fail fail)
        {
            IAPICallListener listener = new IAPICallListener(success, fail);
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                _GARRIVANClass.CallStatic("reportUserGuide", guideId, listener);
            }));
        }

        /// <summary>
        /// Sends the stage number with the generic result listener.
        /// </summary>
        public static void reportEnterStage(int stage, Success success, Fail fail)
        {
            IAPICallListener listener = new IAPICallListener(success, fail);
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                _GARRIVANClass.CallStatic("reportEnterStage", stage, listener);
            }));
        }

        /// <summary>
        /// Java resolves the overload by argument types, so these five ints must stay in this order
        /// to match the Java method.
        /// </summary>
        public static void reportEndStage(int stage, int status, int continueTimes, int operateTimes, int costTime,
            Success success, Fail fail)
        {
            IAPICallListener listener = new IAPICallListener(success, fail);
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                _GARRIVANClass.CallStatic("reportEndStage", stage, status, continueTimes, operateTimes, costTime,
                    listener);
            }));
        }

        /// <summary>
        /// Only the Java side does the update check; its outcome arrives through success or fail.
        /// </summary>
        public static void checkAndroidUpdate(Success success, Fail fail)
        {
            IAPICallListener listener = new IAPICallListener(success, fail);

            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                _GARRIVANClass.CallStatic("checkAndroidUpdate", listener);
            }));
        }

        /// <summary>
        /// Only the Java side verifies the signature; the result is reported through the generic
        /// listener.
        /// </summary>
        public static void verifyApkSign(Success success, Fail fail)
        {
            IAPICallListener listener = new IAPICallListener(success, fail);

            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                _GARRIVANClass.CallStatic("verifyApkSign", listener);
            }));
        }

        /// <summary>
        /// Passes the current activity along; there is no listener, so the caller gets no result.
        /// </summary>
        public static void onUserAgreed()
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                _GARRIVANClass.CallStatic("onUserAgreed", activity);
            }));
        }

        /// <summary>
        /// Uses the generic listener rather than the login listener, so, unlike login, success does
        /// not trigger prepareVideoAd.
        /// </summary>
        public static void onXiaomiLogin(Success success, Fail fail)
        {
            IAPICallListener listener = new IAPICallListener(success, fail);
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                _GARRIVANClass.CallStatic("onXiaomiLogin", listener);
            }));
        }

        /// <summary>
        /// Fire-and-forget call with no arguments or result.
        /// </summary>
        public static void onXiaomiExit()
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() => { _GARRIVANClass.CallStatic("onXiaomiExit"); }));
        }

        /// <summary>
        /// The ad module singleton is fetched inside the runnable, on the UI thread, on every call;
        /// loc is passed straight through as the placement string.
        /// </summary>
        public static void showRewardVideo(string loc, Success success, Fail fail)
        {
            IRewardVideoAdListener listener = new IRewardVideoAdListener(success, fail);
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidJavaObject adModuleObject =
                    _AdModuleClass.CallStatic<AndroidJavaObject>("getInstance");
                adModuleObject.Call("showRewardVideo", loc, listener);
            }));
        }

        /// <summary>
        /// Same pattern as showRewardVideo, but success is reported on show instead of close.
        /// </summary>
        public static void showFullScreenVideo(string loc, Success success, Fail fail)
        {
            IFullScreenVideoAdListener listener = new IFullScreenVideoAdListener(success, fail);
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidJavaObject adModuleObject =
                    _AdModuleClass.CallStatic<AndroidJavaObject>("getInstance");
                adModuleObject.Call("showFullScreenVideo", loc, listener);
            }));
        }

        /// <summary>
        /// Success comes when the ad is closed.
        /// </summary>
        public static void showInteraction(string loc, Success success, Fail fail)
        {
            IInteractionAdListener listener = new IInteractionAdListener(success, fail);

            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidJavaObject adModuleObject =
                    _AdModuleClass.CallStatic<AndroidJavaObject>("getInstance");
                adModuleObject.Call("showInteraction", loc, listener);
            }));
        }

        /// <summary>
        /// Creates a Java banner object and hands its key to callBack; until callBack fires, the
        /// key does not exist, and load, show and close calls made earlier do nothing.
        /// </summary>
        public static void createBanner(string loc, CallBack callBack, LoadCallBack loadCallBack,
            ShowCallBack showCallBack, CloseCallBack closeCallBack, ErrorCallBack errorCallBack)
        {
            IBannerAdListener listener = new IBannerAdListener(callBack, loadCallBack, showCallBack, closeCallBack,
                errorCallBack);
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidJavaObject adModuleObject = _AdModuleClass.CallStatic<AndroidJavaObject>("getInstance");
                // createBanner's Java return value is the handle that load, show and hide are
                // later called on.
                AndroidJavaObject nativeObject = adModuleObject.Call<AndroidJavaObject>("createBanner", loc, listener);
                // The counter and key are made on the UI thread inside the runnable; successive
                // banners get "key1", "key2" and so on.
                _bannerNum++;
                String key = "key" + _bannerNum;
                // Hashtable.Add throws on a duplicate key; keys do not repeat because the counter
                // always grows.
                _bannerHashtable.Add(key, nativeObject);
                // Called on the Android UI thread from this runnable, not on the thread that
                // called createBanner.
                callBack(key);
            }));
        }

        /// <summary>
        /// An unknown key is ignored silently, with no callback; width and height go to Java as
        /// floats.
        /// </summary>
        public static void loadBannerAd(string key, float width, float height)
        {
            if (_bannerHashtable.ContainsKey(key))
            {
                AndroidJavaObject nativeObject = (AndroidJavaObject)_bannerHashtable[key];
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    nativeObject.Call("loadAd", width, height);
                }));
            }
        }

        /// <summary>
        /// Positions and shows an existing banner; an unknown key does nothing.
        /// </summary>
        public static void showBannerAd(string key, float x, float y)
        {
            if (_bannerHashtable.ContainsKey(key))
            {
                AndroidJavaObject nativeObject = (AndroidJavaObject)_bannerHashtable[key];
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("runOnUiThread", new AndroidJavaRunnable(() => { nativeObject.Call("showAd", x, y); }));
            }
        }

        /// <summary>
        /// Hides the banner without removing its table entry, so showBannerAd can use the same key
        /// again.
        /// </summary>
        public static void closeBannerAd(string key)
        {
            if (_bannerHashtable.ContainsKey(key))
            {
                AndroidJavaObject nativeObject = (AndroidJavaObject)_bannerHashtable[key];
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("runOnUiThread", new AndroidJavaRunnable(() => { nativeObject.Call("hideAd"); }));
            }
        }

        /// <summary>
        /// Starts automatic feed loading at loc with the given interval; success carries the
        /// listener's fixed message.
        /// </summary>
        public static void autoRunFeed(string loc, int interval, Success success, Fail fail)
        {
            IAutoFeedListener listener = new IAutoFeedListener(success, fail);
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidJavaObject adModuleObject =
                    _AdModuleClass.CallStatic<AndroidJavaObject>("getInstance");
                adModuleObject.Call("autoRunFeed", loc, interval, listener);
            }));
        }

        /// <summary>
        /// Same key scheme as createBanner, using the native table and counter, and with an extra
        /// click delegate.
        /// </summary>
        public static void createNative(string loc, CallBack callBack, LoadCallBack loadCallBack,
            ShowCallBack showCallBack, CloseCallBack closeCallBack, ClickCallBack clickCallBack,
            ErrorCallBack errorCallBack)
        {
            INativeAdListener listener = new INativeAdListener(callBack, loadCallBack, showCallBack, closeCallBack,
                clickCallBack, errorCallBack);
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidJavaObject adModuleObject = _AdModuleClass.CallStatic<AndroidJavaObject>("getInstance");
                AndroidJavaObject nativeObject = adModuleObject.Call<AndroidJavaObject>("createNative", loc, listener);
                _nativeNum++;
                String key = "key" + _nativeNum;
                // Native keys live in their own table, so "key1" here and "key1" in the banner
                // table refer to different objects.
                _nativeHashtable.Add(key, nativeObject);
                callBack(key);
            }));
        }

        /// <summary>
        /// Configures a native ad created by createNative; the eight values are passed positionally
        /// to the Java init method, so their order and types must match it.
        /// </summary>
        public static void initNativeConfig(string key, int viewStyle, bool isClickJump, bool isCloseButtonInLeft,
            bool isCloseButtonClickToWatchAd, bool isShowWatchAdButton, int delay, bool isShowCover,
            bool isFullSrceenClick)
        {
            // This lookup has no ContainsKey guard, unlike the load, show and close methods.
            AndroidJavaObject nativeObject = (AndroidJavaObject)_nativeHashtable[key];
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                nativeObject.Call("init", viewStyle, isClickJump, isCloseButtonInLeft, isCloseButtonClickToWatchAd,
                    isShowWatchAdButton, delay, isShowCover, isFullSrceenClick);
            }));
        }

        /// <summary>
        /// Loads a native ad by key at the given float size; an unknown key does nothing.
        /// </summary>
        public static void loadNativeAd(string key, float width, float height)
        {
            if (_nativeHashtable.ContainsKey(key))
            {
                AndroidJavaObject nativeObject = (AndroidJavaObject)_nativeHashtable[key];
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("runOnUiThread", new AndroidJavaRunnable(() => { nativeObject.Call("loadAd", width, height); }));
            }
        }

        /// <summary>
        /// Shows an existing native ad at x, y; an unknown key does nothing.
        /// </summary>
        public static void showNativeAd(string key, float x, float y)
        {
            if (_nativeHashtable.ContainsKey(key))
            {
                AndroidJavaObject nativeObject = (AndroidJavaObject)_nativeHashtable[key];
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("runOnUiThread", new AndroidJavaRunnable(() => { nativeObject.Call("showAd", x, y); }));
            }
        }

        /// <summary>
        /// Hides the native ad and keeps its key for later reuse.
        /// </summary>
        public static void closeNativeAd(string key)
        {
            if (_nativeHashtable.ContainsKey(key))
            {
                AndroidJavaObject nativeObject = (AndroidJavaObject)_nativeHashtable[key];
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("runOnUiThread", new AndroidJavaRunnable(() => { nativeObject.Call("hideAd"); }));
            }
        }

        /// <summary>
        /// Reaches the recommend manager singleton through its own class handle, made on each call,
        /// so it does not depend on the handles init sets.
        /// </summary>
        public static void showRecommendList(string position) {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass recommendManagerClass = new AndroidJavaClass("com.garvemex.gsdk.recommend.RecommendManager");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidJavaObject recommendManagerObject = recommendManagerClass.CallStatic<AndroidJavaObject>("getInstance");
                recommendManagerObject.Call("initView", position);
            }));
        }

    }
}
