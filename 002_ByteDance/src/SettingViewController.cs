/*
 * Runs the settings panel. Start wires every control and fills the texts from the update, config
 * and game-config managers. It sets both toggles from the audio manager's stored music and
 * vibration status and matches their backgrounds. The update button appears only when AuditStatus
 * is 0 or below. Toggling writes back to the audio manager. The copy buttons put a contact string
 * on the clipboard, and closing may queue an interstitial ad after a set delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingViewController : MonoBehaviour
{
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public Button CloseBtn;

    /// <summary>
    /// UID
    /// </summary>
    public Text UIDText;

    public Toggle MusicBtn;
    public Toggle VibrateBtn;
    public Image VibrateToggleBg;

    public Text GZHText;
    public Button GZHBtn;

    public Text QQText;
    public Button QQBtn;

    public Text WXText;
    public Button WXBtn;

    public Button UpdateBtn;
    public Text VersionText;

    public Text GZHName;

    public Image ToggleBg;

    public Text SDKVersion;


    void Start()
    {
        CloseBtn.onClick.AddListener(_closeDialog);
        UpdateBtn.onClick.AddListener(_checkUpdate);
        MusicBtn.onValueChanged.AddListener((bool isOn) => { _onToggleClick(isOn); });
        VibrateBtn.onValueChanged.AddListener((bool isOn) => { _onVibrateToggleClick(isOn); });

        GZHBtn.onClick.AddListener(()=> { _copyText(UpdateManager.Instance.GZHText); });
        QQBtn.onClick.AddListener(()=> { _copyText(UpdateManager.Instance.QQText); });
        WXBtn.onClick.AddListener(()=> { _copyText(UpdateManager.Instance.WXText); });

        GZHText.text = "ID:" + UpdateManager.Instance.GZHText;
        QQText.text = "QQ:" + UpdateManager.Instance.QQText;
        WXText.text = "微信:" + UpdateManager.Instance.WXText;
        GZHName.text = "微信公众号--" + UpdateManager.Instance.GZHName;

        UIDText.text = ConfigManager.Instance.Uid;

        VersionText.text = string.Format("（当前版本{0}）", ElreRel.GameConfig.Instance.Version);

        // Setting isOn here may fire the listeners added above. Those listeners write back the
        // same status, so the stored values stay the same.
        MusicBtn.isOn = AudioManager.Instance.MusicStatus;
        VibrateBtn.isOn = AudioManager.Instance.VibrateStatus;
        _setToggleBg(AudioManager.Instance.MusicStatus, ToggleBg);
        _setToggleBg(AudioManager.Instance.VibrateStatus, VibrateToggleBg);

        // Any positive AuditStatus hides the update button. Zero or below shows it.
        if (ConfigManager.Instance.AuditStatus > 0)
        {
            UpdateBtn.gameObject.SetActive(false);
        }
        else
        {
            UpdateBtn.gameObject.SetActive(true);
        }

        SDKVersion.text = "";
    }

    /// <summary>
    /// CheckUpdateStatus(true) decides whether to open the notice dialog or show the "no update
    /// needed" tip.
    /// </summary>
    private void _checkUpdate()
    {
        if(UpdateManager.Instance.CheckUpdateStatus(true))
        {
            Game2dController.Instance.OpenNoticeDailog();
        }
        else
        {
            GloablCanvasManager.Instance.ShowTips("无需更新");
        }
    }

    private void _onToggleClick(bool isOn)
    {
        AudioManager.Instance.MusicStatus = isOn;
        _setToggleBg(isOn, ToggleBg);
    }

    private void _onVibrateToggleClick(bool isOn)
    {
        AudioManager.Instance.VibrateStatus = isOn;
        _setToggleBg(isOn, VibrateToggleBg);
    }

    /// <summary>
    /// Used for both toggles. When a toggle is on, its background overlay is hidden with zero
    /// alpha; when it is off, the overlay is shown.
    /// </summary>
    private void _setToggleBg(bool isOn, Image bg)
    {
        
        if (isOn)
        {
            bg.color = new Color(255, 255, 255, 0);
        }
        else
        {
            bg.color = new Color(255, 255, 255, 255);
        }
        
    }

    /// <summary>
    /// Copies the given contact string and confirms it with a tip.
    /// </summary>
    private void _copyText(string str)
    {
        ClipboardUtils.CopyTextToClipboard(str);
        GloablCanvasManager.Instance.ShowTips("复制成功");
    }
    /// <summary>
    /// 关闭
    /// </summary>
    private void _closeDialog()
    {
        // The panel is destroyed first. The ad is queued only when a positive delay is set and the
        // SDK manager's interval check passes, and then it is shown after homepage_button_delayed.
        Destroy(gameObject);
        if(GameConst.Instance.homepage_button_delayed > 0 && GameConst.Instance.sdkManager.checkIntervalTimeShowCloseBtnInteraction())
        {
            Loom.QueueOnMainThreadWithDely(()=>
            {
                GameConst.Instance.sdkManager.showInteraction("halfscreen_homepage_button");
            }, GameConst.Instance.homepage_button_delayed); 
        }
    }
}
