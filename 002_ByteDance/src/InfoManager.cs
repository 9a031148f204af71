/*
 * Holds session state for the selected gun, the training mode and the workshop mode in one lazily
 * created instance. Most members are plain get/set pairs. The gun level setter also recomputes
 * average earning and resets the aim scale. ChangeGunInfo and RestGunInfo set that level and look
 * up the prefab name of the skin equipped for it, and the two Reset methods clear one mode's
 * counters.
 */
using UnityEngine;

public class InfoManager
{
	private static InfoManager _instance;

	private string _currentSelectGun = "Mauser";
	private int _currentSelectGunLevel = 1;
	private int _trainningHitRingCount = 0;
	private float _aimScaleRate = 1;
	private int _lastTargetId = -1;
	private int _hitDiamondTargetCount = 0;
	private float _hitGoldTargetEarning = 0;
	private double _averageEarning = 0;
	private double _trainingEarning = 0;
	private int _score = 0;

	private int _workshopDestoryCount = 0;
	/// <summary>
	/// Starts at 10 and has no setter; only ResetWorkshopModelInfo replaces it.
	/// </summary>
	private int _workshopDestoryGoal = 10;
	private double _workshopEarning = 0;
	private int _workshopLevel = 1;

	private bool _displayAbout = false;

	public static InfoManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = new InfoManager();
			
			return _instance;
		}
	}

	public string CurrentSelectGun
	{
		set
		{
			this._currentSelectGun = value;
		}
		get
		{
			return this._currentSelectGun;
		}
	}

	public int currentSelectGunLevel
	{
		set
		{
			this._currentSelectGunLevel = value;
			// Average earning grows by a factor of 2.1 per level as EarnConfig["total"] ×
			// 2.1^(level−1), so level 3 gives total × 4.41.
			this._averageEarning = (float)GameConst.Instance.EarnConfig["total"] * Mathf.Pow(2.1f, (this._currentSelectGunLevel - 1));
			this._aimScaleRate = 1f;
		}
		get
		{
			return this._currentSelectGunLevel;
		}
	}

	public float AimScaleRate
	{
		// Read-only from outside; only the gun level setter writes it.
		get
		{
			return this._aimScaleRate;
		}
	}

	public int TrainningHitRingCount
	{
		set
		{
			this._trainningHitRingCount = value;
		}
		get
		{
			return this._trainningHitRingCount;
		}
	}

	public int lastTargetId
	{
		set
		{
			this._lastTargetId = value;
		}
		get
		{
			return this._lastTargetId;
		}
	}

	public int hitDiamondTargetCount
	{
		set
		{
			this._hitDiamondTargetCount = value;
		}
		get
		{
			return this._hitDiamondTargetCount;
		}
	}

	public double averageEarning
	{
		get
		{
			return this._averageEarning;
		}
	}

	public double TrainningEarnning
	{
		set
		{
			this._trainingEarning = value;
		}
		get
		{
			return this._trainingEarning;
		}
	}

	public int score
	{
		set
		{
			this._score = value;
		}
		get
		{
			return this._score;
		}
	}

	public int WorkshopLevel
	{
		set
		{
			this._workshopLevel = value;
		}
		get
		{
			return this._workshopLevel;
		}
	}

	public int WorkshopDestoryGoal
	{
		get
		{
			return this._workshopDestoryGoal;
		}
	}

	public int WorksopDestoryCount
	{
		set
		{
			this._workshopDestoryCount = value;
		}
		get
		{
			return this._workshopDestoryCount;
		}
	}

	public double WorkshopEarning
	{
		set
		{
			this._workshopEarning = value;
		}
		get
		{
			return this._workshopEarning;
		}
	}

	public bool DispalyAbout
	{
		set
		{
			this._displayAbout = value;
		}
		get
		{
			return this._displayAbout;
		}
	}

	//重置训练数据
	public void ResetTrainningModelInfo()
	{
		// Clears the training counters and earnings, but leaves the selected gun and aim scale as
		// they are.
		this._trainningHitRingCount = 0;
		this._lastTargetId = 1;
		this._hitDiamondTargetCount = 0;
		this._hitGoldTargetEarning = 0;
		this._trainingEarning = 0.0;
		this._score = 0;
	}

	//重置工坊数据
	public void ResetWorkshopModelInfo(int goal)
	{
		// Starts a new workshop run with the given goal and keeps the workshop level.
		this._workshopDestoryCount = 0;
		this._workshopDestoryGoal = goal;
		this._workshopEarning = 0;
	}

	public void ChangeGunInfo(int level){
		// Through the setter, so averageEarning and AimScaleRate follow the gun.
		this.currentSelectGunLevel = level;
		// The name follows the skin equipped for that level, so name and level change together.
		this._currentSelectGun = SkinManager.Instance.GetEquipSkinPrefabName(level);
	}

	public void RestGunInfo(){
		// Like ChangeGunInfo, through the setter. The level comes from the gun shown in storage.
		this.currentSelectGunLevel = StorageManager.Instance.storage.showGunData.level;
		this._currentSelectGun = SkinManager.Instance.GetEquipSkinPrefabName(_currentSelectGunLevel);
	}
}
