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
        static bool _waited;

        public string url { get; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }

        UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        /// <summary>Releases the request; as in Unity, its download handler goes with it.</summary>
        public void Dispose() => downloadHandler.text = null;

        /// <summary>
        /// A request can be sent more than once here, and each send starts another fetch; Unity
        /// throws InvalidOperationException when a request is sent a second time.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            if (_hooked != Engine.Generation)
            {
                _hooked = Engine.Generation;
                _pending.Clear();
                Engine.AddFrameHook(Poll);
                if (!_waited) Engine.WaitForEachFrame(() => { lock (_pending) return _pending.Any(p => !p.task.IsCompleted); });
                _waited = true;
            }
            lock (_pending) _pending.Add((Task.Run(() => Fetch(url)), op));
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
            List<(Task<string> task, UnityWebRequestAsyncOperation op)> done;
            lock (_pending) done = _pending.Where(p => p.task.IsCompleted).ToList();
            foreach (var (task, op) in done)
            {
                lock (_pending) _pending.Remove((task, op));
                var request = op.webRequest;
                // The error text is the .NET exception's message, so its wording differs from the
                // error strings Unity gives.
                if (task.IsFaulted) request.error = task.Exception.InnerException?.Message;
                else request.downloadHandler.text = task.Result;
                op.Complete();
            }
        }
    }
}
