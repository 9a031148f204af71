/*
 * Shows the result of a training round and pays out its reward. Start decides success from the
 * score before _init fills the texts, so diamonds are awarded only on success. Closing pays the
 * reward once, while the double button plays a rewarded video and pays twice. Every payout goes
 * through _getAward, which then returns to the main scene.
 */
using System;
using ByteDance.Union;
using System.Threading.Tasks;
using ElreRel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NewTargetSettlementController : MonoBehaviour
{
	public Button CloseButton;
    
	public Text TrainningHitRingText;
	
	public Text GoldText;
	
	public Text FailGoldText;
	
	public Text DiamondText;
	
	public Button DoubleGetButton;
	[HideInInspector]
	public GameObject Succes;
	
	[HideInInspector]
	public GameObject Fail;
    
	public Text ScoreText;

	private double _goldCount;
	
	private int _diamondCount;

	private string _videoCode = "DOUBLE_REWARD_VIDEO_SLOT_ID";
	
	private Task<RewardVideoAd> _loadTask;

	private bool _canClick = true;
	
	private bool _succes;
	
	private void Start()
	{
		// Success is decided here, before _init, because _init reads it to choose between the
		// success and fail layouts.
		if (InfoManager.Instance.score >= GameConst.Instance.TarinScoreCount)
		{
			_succes = true;
		}
        _init();
		 _initButton();
    }

    private void OnEnable()
    {
		BUAdManager.Instance.OnRewardVerify += _getDoubleReward;
		BUAdManager.Instance.OnRewardAdClose += _onVideoClose;
    }

    private void OnDisable()
    {
	    BUAdManager.Instance.OnRewardVerify -= _getDoubleReward;
	    BUAdManager.Instance.OnRewardAdClose -= _onVideoClose;
    }
    private void _initButton()
    {
        CloseButton.onClick.AddListener(()=>
        {
            _getAward(1);
        });
        DoubleGetButton.onClick.AddListener(_getDoubleClick);
    }
    
    private void _getDoubleClick()
    {
	    // Blocks repeated taps until the video callback or the reward-verify event clears the
	    // flag.
	    if (!_canClick)
	    {
		    return;
	    }

	    _canClick = false;
	    GameConst.Instance.sdkManager.showRewardVideo("double", () =>
	    {
		    _getAward(2);
		    _canClick = true;
	    });
    }

    private void _getDoubleReward(string code, RewardVideoAd rewardAD, bool verify, int rewardNum, string rewardName)
	{
		// Events from other ad slots pay nothing, but they still re-enable the button.
		if (code.Equals(_videoCode))
		{
			if (verify)
			{
				_getAward(2);
				AudioManager.Instance.PlayEffect(AudioName.get_reward);
			}
			else
			{
				GloablCanvasManager.Instance.ShowTips("视频播放异常，无奖励提供");
			}
		}

		_canClick = true;
	}

	public void _onVideoClose(string code, RewardVideoAd rewardAD)
	{
		code.Equals(_videoCode);
	}

	private void _init()
	{
		_goldCount = InfoManager.Instance.TrainningEarnning;
		GoldText.text = "+" + EarningsManager.Instance.NumberFormat(_goldCount);
        
		TrainningHitRingText.text = InfoManager.Instance.TrainningHitRingCount.ToString();
		ScoreText.text = InfoManager.Instance.score + "分";
        if (_succes)
        {
	        Succes.SetActive(true);
	        // This is half of the diamond reward for the player's level, using integer division: a
	        // table value of 7 gives 3. On failure _diamondCount stays 0, so the payout adds no
	        // diamonds.
	        _diamondCount = ConfigManager.Instance.shopInfo.diamondReward[StorageManager.Instance.storage.level - 1] / 2;
	        AudioManager.Instance.PlayEffect(AudioName.level_success);
	        DiamondText.text = "+" + _diamondCount;
	        GoldText.text = "+" + EarningsManager.Instance.NumberFormat(_goldCount);
        }
        else
        {
	        Fail.SetActive(true);
	        AudioManager.Instance.PlayEffect(AudioName.level_fail);
	        // On failure, the diamond row's parent is hidden.
	        DiamondText.gameObject.transform.parent.gameObject.SetActive(false);
	        FailGoldText.text = "+" + EarningsManager.Instance.NumberFormat(_goldCount);
        }
	}

	private void _getAward(int muilt)
	{
		// Both currencies are multiplied by the same factor: 1 when closing and 2 after a video.
		// For example, 150 gold becomes 300.
		StorageManager.Instance.storage.gold += _goldCount * muilt;
		StorageManager.Instance.storage.diamond += _diamondCount * muilt;
		// The diamond tip is passed as the gold tip's callback, so the diamond tip follows the
		// gold one.
		GloablCanvasManager.Instance.RewardTips(_goldCount * muilt, EarnDialogController.EarnType.GOLD, () =>
		{
			GloablCanvasManager.Instance.RewardTips(_diamondCount * muilt, EarnDialogController.EarnType.DIAMOND);
		}, false);
		_close();
	}
	
	private void _close()
	{
		// Restores normal time before loading the main scene, so that scene does not start with a
		// changed time scale.
		Time.timeScale = 1f;
		SceneManager.LoadScene("MainScene");
	}
}
