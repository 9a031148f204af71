/*
 * A lazily created single instance gives game code one entry point for registration, login,
 * user-id and level events, each passed as plain arguments to a same-named static method on the
 * Java side, with nothing returned or buffered.
 */
using System; using System.Collections; using System.Collections.Generic; using System.Linq; using UnityEngine; using DG.Tweening; using System.Text;
using UnityEngine.EventSystems; using System.IO; using UnityEngine.Events; using UnityEngine.SceneManagement; using UnityEngine.UI; using Newtonsoft.Json;
/// <summary>
/// Forwards analytics to static methods on the Android host activity class, looking up the class
/// again on every call and releasing it after.
/// </summary>
public class AnalysisManager
{
    private static AnalysisManager _instance;
    /// <summary>
    /// Built on the first read of Instance and reused after; the class keeps no other state, so its
    /// calls may come in any order.
    /// </summary>
    public static AnalysisManager Instance { get { if (_instance == null) { _instance = new AnalysisManager(); } return _instance; } }
    /// 事件注册
    public void SetTeaRegister(string chn, bool success)
    {
        using AndroidJavaClass jc = new AndroidJavaClass("com.garvemex.gun.LWPlayerActivity");
        // CallStatic finds the Java method by this name and the argument types, so the host needs
        // a static method taking a string and a boolean.
        jc.CallStatic("SetTeaRegister", chn, success);
    }
    /// 事件登录
    public void SetTeaLogin(string chn, bool success)
    {
        using AndroidJavaClass jc = new AndroidJavaClass("com.garvemex.gun.LWPlayerActivity");
        jc.CallStatic("SetTeaLogin", chn, success);
    }
    /// 事件设置用户唯一Id
    public void SetUserUniqueID(string uid)
    {
        using AndroidJavaClass jc = new AndroidJavaClass("com.garvemex.gun.LWPlayerActivity");
        jc.CallStatic("SetUserUniqueID", uid);
    }

    //更新关卡事件
    public void SetUpdateLevel(int level)
    {
        using AndroidJavaClass jc = new AndroidJavaClass("com.garvemex.gun.LWPlayerActivity");
        // The level goes across as a Java int.
        jc.CallStatic("SetUpdateLevel", level);
    }

    public void TriggerCustomEvent(string eventID, Dictionary<string,string> param)
    {
    }
}
