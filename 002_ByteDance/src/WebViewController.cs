/*
 * Overlays a native web view on the area covered by this object's RectTransform. Start adds and
 * initialises the web view with logging callbacks. It then sizes the view by converting the rect's
 * corners to screen points and turning them into margins from the screen edges, and loads a fixed
 * page. The view stays hidden until the load callback makes it visible.
 */
using UnityEngine;

public class WebViewController : MonoBehaviour
{
    private WebViewObject _webViewObject;

    private RectTransform _rectTransform;

    public Camera UICamera;

    // Start is called before the first frame update
    void Start()
    {
        _rectTransform = gameObject.GetComponent<RectTransform>();
        _webViewObject = gameObject.AddComponent<WebViewObject>();
        _webViewObject.Init(
            (msg) => { Debug.Log(string.Format("CallFromJS[{0}]", msg)); },
            err: (msg) => { Debug.Log(string.Format("CallOnError[{0}]", msg)); },
            ld: (msg) =>
            {
                Debug.Log(string.Format("CallOnLoaded[{0}]", msg));
                // Sends the browser's user agent back to Unity, where it arrives through the first
                // callback and is logged.
                _webViewObject.EvaluateJS("Unity.call('ua=' + navigator.userAgent)");
                    _webViewObject.SetVisibility(true);
            }, 
            enableWKWebView: false, 
            started: (msg) => { Debug.Log(string.Format("CallOnStarted[{0}]", msg)); });
            
        var corners = RectTransformToScreenSpace(_rectTransform);
        
        // Margins are the distances from the rect to the screen edges: on a 1080-pixel-wide screen
        // with the rect spanning x 40 to 1040, left and right are both 40.
        _webViewObject.SetMargins((int)corners[0].x, (int)corners[0].y, Screen.width - (int)corners[1].x,  Screen.height - (int)corners[1].y);
        _webViewObject.LoadURL("https://static.game.example/game-static/g18/web1.0/index.html");

    }

    public Vector2[] RectTransformToScreenSpace(RectTransform rectTransform)
    {
        var screenCorners = new Vector2[2];
        var worldCorners = new Vector3[4];
        rectTransform.GetWorldCorners(worldCorners);
        screenCorners[0] = RectTransformUtility.WorldToScreenPoint(UICamera, worldCorners[0]);
        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so indices 0 and 2
        // give the bottom-left and top-right corners.
        screenCorners[1] = RectTransformUtility.WorldToScreenPoint(UICamera, worldCorners[2]);
        return screenCorners;
    }
}
