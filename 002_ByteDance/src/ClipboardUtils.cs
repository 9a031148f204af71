/*
 * Copies text by calling a CopyTextToClipboard method on the current Unity Android activity, so
 * the activity must define that Java method.
 */
using UnityEngine;

public class ClipboardUtils
{
    public static void CopyTextToClipboard(string text)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        
        jo.Call("CopyTextToClipboard", new object[] { text });
    }
}
