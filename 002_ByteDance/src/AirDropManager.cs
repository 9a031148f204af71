using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Air drops. Once the player's level reaches airbox_level, a box drops every airbox_time seconds
/// (counted by a coroutine on Loom) and AirDrop is raised. Opening a box turns it into a
/// number of guns drawn by weight from a new_airdrop_ctrl group ("N:weight" pairs; the first group
/// for the day's first box, the next for the next, the last from then on), each of the level the
/// quick-buy button offers at that moment; they wait in storage.gunLevelList until GetGunLevel
/// hands them to the board one by one.
/// </summary>
public class AirDropManager
{
    private static AirDropManager _instance;

    public static AirDropManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AirDropManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Raised when a box has dropped.
    /// </summary>
    public event Action AirDrop;

    private List<WeightSelect.WeightSelectItem<int>[]> _groupList = new List<WeightSelect.WeightSelectItem<int>[]>();

    /// <summary>
    /// Seconds left until the next box.
    /// </summary>
    private int _airDropTime;
    private float _nextSecondTime;

    public int boxCount
    {
        get { return StorageManager.Instance.storage.airDropBoxCount; }
    }

    public int gunCount
    {
        get { return StorageManager.Instance.storage.airDropGunCount; }
    }

    private AirDropManager()
    {
        InitData();
        UpdateAirDropBox();
        _nextSecondTime = Time.time + 1;
        Loom.Current.StartCoroutine(_update());
    }

    /// <summary>
    /// Reads the drop groups of new_airdrop_ctrl, in the order the setting lists them.
    /// </summary>
    public void InitData()
    {
        _groupList.Clear();
        foreach (var group in GameConst.Instance.GetAirDropConfig)
        {
            List<WeightSelect.WeightSelectItem<int>> items = new List<WeightSelect.WeightSelectItem<int>>();
            foreach (string pair in ((string)group.Value).Split(','))
            {
                string[] values = pair.Split(':');
                items.Add(new WeightSelect.WeightSelectItem<int>(int.Parse(values[1]), int.Parse(values[0])));
            }
            _groupList.Add(items.ToArray());
        }
    }

    /// <summary>
    /// Starts the wait for the next box afresh: a full airbox_time from now.
    /// </summary>
    public void UpdateAirDropBox()
    {
        _airDropTime = GameConst.Instance.GetAirboxTime;
    }

    /// <summary>
    /// A box drops.
    /// </summary>
    public void GetAirDropBox()
    {
        StorageManager.Instance.storage.airDropBoxCount++;
    }

    /// <summary>
    /// Opens one box into its guns.
    /// </summary>
    public void OpenAirDropBox()
    {
        Storage storage = StorageManager.Instance.storage;
        storage.airDropBoxCount--;
        var group = _groupList[Math.Min(storage.openAirDropCout, _groupList.Count - 1)];
        storage.openAirDropCout++;
        int count = WeightSelect.Select(group);
        int level = FastBuyManager.Instance.Buy();
        for (int i = 0; i < count; i++)
        {
            storage.gunLevelList.Add(level);
        }
        storage.airDropGunCount += count;
    }

    /// <summary>
    /// Hands out the next waiting gun: returns its level.
    /// </summary>
    public int GetGunLevel()
    {
        Storage storage = StorageManager.Instance.storage;
        int level = storage.gunLevelList[0];
        storage.gunLevelList.RemoveAt(0);
        storage.airDropGunCount--;
        return level;
    }

    /// <summary>
    /// Runs every frame on the main thread and counts the seconds down while the level allows drops.
    /// </summary>
    private IEnumerator _update()
    {
        while (true)
        {
            yield return null;
            while (Time.time >= _nextSecondTime)
            {
                _nextSecondTime += 1;
                if (StorageManager.Instance.storage.level >= GameConst.Instance.GetAirboxLevel && --_airDropTime <= 0)
                {
                    GetAirDropBox();
                    UpdateAirDropBox();
                    AirDrop?.Invoke();
                }
            }
        }
    }
}
