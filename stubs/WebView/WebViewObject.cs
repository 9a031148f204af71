// Stand-in for unity-webview's WebViewObject: there is no browser here, so a page load is
// printed and the page's started and loaded callbacks are answered as a browser would.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    Action<string> _onStarted;
    Action<string> _onLoaded;
    Action<string> _onJS;
    bool _visible;

    public void Init(Action<string> cb = null, Action<string> err = null, Action<string> ld = null,
        bool enableWKWebView = false, Action<string> started = null)
    {
        _onJS = cb;
        _onLoaded = ld;
        _onStarted = started;
    }

    public void SetMargins(int left, int top, int right, int bottom)
        => Debug.Log($"[WebView] margins {left},{top},{right},{bottom}");

    public void SetVisibility(bool visible) => _visible = visible;

    public void LoadURL(string url)
    {
        Debug.Log($"[WebView] load {url}");
        _onStarted?.Invoke(url);
        _onLoaded?.Invoke(url);
    }

    // The page's script calls back through Unity.call; here the one call the game makes, reporting
    // the user agent, gets this stand-in's name.
    public void EvaluateJS(string js)
    {
        if (js.Contains("Unity.call('ua=' + navigator.userAgent)")) _onJS?.Invoke("ua=WebViewObject stand-in");
    }
}
