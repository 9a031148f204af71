using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace ElreRel
{
    /// <summary>
    /// Store helpers for the update notice: the newest version on the App Store (asked only on iOS;
    /// elsewhere it is null, which sends UpdateManager to the Android SDK's update check) and
    /// opening the download page or any other link.
    /// </summary>
    public static class UpdateUtils
    {
        private static string _appStoreId;

        public static void Init(string appStoreId)
        {
            _appStoreId = appStoreId;
        }

        public static Task<string> GetAppStoreVersionAsync()
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                return Task.FromResult<string>(null);
            }
            var version = new TaskCompletionSource<string>();
            var request = UnityWebRequest.Get("https://itunes.apple.com/lookup?id=" + _appStoreId);
            request.SendWebRequest().completed += operation =>
            {
                // The lookup answers {"resultCount": n, "results": [{"version": "1.2.0", ...}]}.
                JArray results = request.error == null ? (JArray)JObject.Parse(request.downloadHandler.text)["results"] : null;
                version.SetResult(results != null && results.Count > 0 ? (string)results[0]["version"] : null);
            };
            return version.Task;
        }

        public static void UpdateNewVersion(string url)
        {
            OpenURL(url);
        }

        public static void OpenURL(string url)
        {
            Application.OpenURL(url);
        }
    }
}
