/*
 * Startup runs in two steps: Awake starts the loading timer, keeps the object across scenes and
 * adds Loom. The async Start then signs in, loads the configuration and the save, starts the
 * managers and opens MainScene. The login result supplies the uid, the base configuration, the
 * save archive and its version.
 */
using System.Threading.Tasks;
using GARRIVAN;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start object: signs in through the native SDK, loads the configuration and the save, sets
/// the managers going and opens the main scene. It survives scene loads and saves the game when
/// the application pauses or quits.
/// </summary>
public class Main : MonoBehaviour
{
    private const string Channel = "home";

    private void Awake()
    {
        UnityWrapper.recordLoadingTimeStart();
        DontDestroyOnLoad(gameObject);
        // Loom.Current is set in Loom's own Awake, so a second Main adds no second Loom;
        // SDKManager's callbacks reach the main thread through it.
        if (Loom.Current == null)
        {
            gameObject.AddComponent<Loom>();
        }
    }

    private async void Start()
    {
        await UnityWrapper.init(Channel, false, "", "", "");
        UnityWrapper.onUserAgreed();

        // Turns the callback-style login into an awaitable task; a failure makes the await throw,
        // so none of the loading below runs.
        var login = new TaskCompletionSource<JObject>();
        UnityWrapper.login((code, msg, data, strData) => login.SetResult(data),
            (code, msg) => login.SetException(new System.Exception("login failed: " + code + " " + msg)));
        JObject account = await login.Task;

        string uid = (string)account["uid"];
        JObject archive = account["archive"] as JObject;
        ConfigManager.Instance.setUid(uid);
        AnalysisManager.Instance.SetUserUniqueID(uid);
        // With no archive the player is new: registered rather than logged in, and reported that
        // way when MainScene finishes loading.
        if (archive == null)
        {
            AnalysisManager.Instance.SetTeaRegister(Channel, true);
        }
        else
        {
            AnalysisManager.Instance.SetTeaLogin(Channel, true);
        }

        GameConst.Instance.setGameConfig(account["game_conf"]);
        ConfigManager.Instance.Init();
        await ConfigManager.Instance.InitGameConfig();

        // The configuration and the save load first because managers such as PrivilegeManager read
        // GameConst and the storage when first built.
        StorageManager.Instance.InitData(archive, (int)account["version"]);
        ThemeManager.Instance.Init();
        DialManager.Instance.Init();
        DiamondAwardManager.Init();
        UpdateManager.Instance.Init();
        GameConst.Instance.InitPushCtrl();
        gameObject.AddComponent<NotificationUtils>();

        var load = SceneManager.LoadSceneAsync("MainScene");
        load.completed += GloablCanvasManager.Instance.LoadCompleted;
        load.completed += operation => UnityWrapper.recordLoadingTimeEnd(archive == null, 0, 0, (code, msg, data, strData) => { }, (code, msg) => { });
    }

    private void OnApplicationPause(bool paused)
    {
        // Saves only on going into the background, not on resuming.
        if (paused)
        {
            StorageManager.Instance.SyncData();
        }
    }

    private void OnApplicationQuit()
    {
        StorageManager.Instance.SyncData();
    }

    public static void ForceQuitApplication()
    {
        Application.Quit();
    }
}
