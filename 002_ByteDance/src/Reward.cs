/*
 * Plain data holders for a day's rewards: diamond amounts, skins given by level and id, and an
 * unlock gate level.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiamondReward
{
	private int _rewardValue;

	public int rewardValue{
		set{
			this._rewardValue = value;
		}

		get{
			return this._rewardValue;
		}
	}
}





public class SkinReward
{
	/// <summary>
	/// A skin reward carries both its level and its id.
	/// </summary>
	private int _skinLevel;

	private int _skinId;

	public int skinLevel{
		set{
			this._skinLevel = value;
		}

		get{
			return this._skinLevel;
		}
	}

	public int skinId{
		set{
			this._skinId = value;
		}

		get{
			return this._skinId;
		}
	}
}

public class DayRewardData
{
	/// <summary>
	/// Both lists stay null until assigned, because nothing here creates them.
	/// </summary>
	private List<SkinReward> _skinRewards;
	private List<DiamondReward> _diamondRewards;
	private int _unlockGateLevel;
	public List<SkinReward> skinRewards
	{
		get
		{
			return this._skinRewards;
		}
		set
		{
			this._skinRewards = value;
		}
	}
	public List<DiamondReward> diamondRewards
	{
		get
		{
			return this._diamondRewards;
		}
		set
		{
			this._diamondRewards = value;
		}
	}

	public int unlockGateLevel
	{
		get
		{
			return this._unlockGateLevel;
		}
		set
		{
			this._unlockGateLevel = value;
		}
	}
}
