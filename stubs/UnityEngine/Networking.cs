// Stand-in for UnityEngine.Networking.UnityWebRequest: reads files (StreamingAssets) and http on
// this machine only, off the main thread; the operation completes on the main thread in a later
// frame, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly List<(Task<string> task, UnityWebRequestAsyncOperation op)> _pending = new List<(Task<string>, UnityWebRequestAsyncOperation)>();
        static int _hooked = -1;

        public string url { get; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }
        public bool isDone { get; private set; }

        UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            if (_hooked != Engine.Generation)
            {
                _hooked = Engine.Generation;
                _pending.Clear();
                Engine.AddFrameHook(Poll);
            }
            _pending.Add((Task.Run(() => Fetch(url)), op));
            return op;
        }

        static async Task<string> Fetch(string url)
        {
            var uri = new Uri(url, UriKind.RelativeOrAbsolute);
            if (!uri.IsAbsoluteUri || uri.IsFile) return File.ReadAllText(uri.IsAbsoluteUri ? uri.LocalPath : url);
            if (!uri.IsLoopback) throw new InvalidOperationException("Only this machine is reachable: " + url);
            using var client = new HttpClient();
            return await client.GetStringAsync(uri);
        }

        static void Poll()
        {
            foreach (var (task, op) in _pending.Where(p => p.task.IsCompleted).ToList())
            {
                _pending.Remove((task, op));
                var request = op.webRequest;
                if (task.IsFaulted) request.error = task.Exception.InnerException?.Message;
                else request.downloadHandler.text = task.Result;
                request.isDone = true;
                op.Complete();
            }
        }

        public void Dispose() { }
    }
}
