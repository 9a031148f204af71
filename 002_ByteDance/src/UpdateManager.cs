/*
 * Holds app-update information as a lazy singleton. Init reads the store version and the update
 * settings from GameConst's update config, and when no store version comes back it falls back to
 * an Android update check. CheckUpdateStatus compares that version with the running one, and
 * UpdateApp opens the stored update URL. The text and name properties are copied from the same
 * config.
 */
using ElreRel;
using GARRIVAN;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

public class UpdateManager
{
    private static UpdateManager _instance;
    public static UpdateManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UpdateManager();
            }
            return _instance;
        }
    }

    string _version;
    public string Version
    {
        get
        {
            return _version;
        }
    }

    int _mustUpdate;
    public int MustUpdate
    {
        get
        {
            return _mustUpdate;
        }
    }
    string _qqText;
    public string QQText
    {
        get
        {
            return _qqText;
        }
    }
    string _wxText;
    public string WXText
    {
        get
        {
            return _wxText;
        }
    }
    string _gzhText;
    public string GZHText
    {
        get
        {
            return _gzhText;
        }
    }

    string _updateUrl;
    JArray _updateParam;
    public JArray UpdateParam
    {
        get
        {
            return _updateParam;
        }
    }

    string _gzhName;
    public string GZHName
    {
        get
        {
            return _gzhName;
        }
    }
    

    /// <summary>
    /// Because this is async void, callers cannot await it; the properties stay unset until the
    /// awaited store lookup finishes and the rest of Init runs.
    /// </summary>
    public async void Init()
    {
        ElreRel.UpdateUtils.Init("YOUR_APP_STORE_ID");
        _version = await ElreRel.UpdateUtils.GetAppStoreVersionAsync();
        _mustUpdate = (int)GameConst.Instance.GetUpdateConfig["must_update"];
        _updateUrl = (string)GameConst.Instance.GetUpdateConfig["update_url"];
        _updateParam = (JArray)GameConst.Instance.GetUpdateConfig["update_desc"];

        // With no store version, a successful Android check replaces the update flag, URL and
        // description read from the config above and sets _version to an empty string; a failed
        // check keeps the config values and leaves _version null.
        if (_version == null)
        {
            GARRIVAN.UnityWrapper.checkAndroidUpdate(
                delegate (int code, string msg, JObject data, string strData) //成功
                {
                    _version = "";
                    _mustUpdate = (int)data.GetValue("force_update");
                    _updateUrl = (string)data.GetValue("download_url");
                    _updateParam = (JArray)data.GetValue("description");
                },
                delegate (int code, string msg)
                {
                }
                );
        }
        _gzhText = (string)GameConst.Instance.GetUpdateConfig["gzh"];
        _qqText = (string)GameConst.Instance.GetUpdateConfig["qq"];
        _wxText = (string)GameConst.Instance.GetUpdateConfig["wx"];
        _gzhName = (string)GameConst.Instance.GetUpdateConfig["gzh_name"];

        // Resetting this flag lets the update prompt show once more after each Init.
        _promptShown = false;
    }

    public void UpdateApp()
    {
        ElreRel.UpdateUtils.UpdateNewVersion(_updateUrl);
    }

    bool _promptShown;
    /// <summary>
    /// With status true this returns the plain comparison; otherwise it returns true at most once
    /// per Init, and only while AuditStatus is below 1.
    /// </summary>
    public bool CheckUpdateStatus(bool status = false)
    {
        bool isNew = _isNewerVersion(_version, ElreRel.GameConfig.Instance.Version);

        if (status)
        {
            return isNew;
        }
        else
        {
            if (isNew && !_promptShown && ConfigManager.Instance.AuditStatus < 1)
            {
                _promptShown = true;
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    private bool _isNewerVersion(string version, string currentVersion)
    {
        // A null on either side counts as not newer.
        if (version == null || currentVersion == null) return false;
        // Compared part by part, so 1.10.0 is newer than 1.9.5; a missing part counts as 0.
        string[] parts = version.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
        string[] currentParts = currentVersion.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

        int maxLength = Mathf.Max(parts.Length, currentParts.Length);

        for (int i = 0; i < maxLength; i++)
        {
            // Each part is parsed as a number, so 1.2 and 1.2.0 compare equal and the method
            // returns false.
            double part = i < parts.Length ? Convert.ToDouble(parts[i]) : 0;
            double currentPart = i < currentParts.Length ? Convert.ToDouble(currentParts[i]) : 0;
            // The first differing part decides the result; for example, 2.0 against 1.9 returns
            // true at the first part.
            if (part != currentPart)
                return part - currentPart > 0;
        }

        return false;
    }
}
