/*
 * Hands out pending air-drop guns onto the 2D board. A gun goes out when the button is clicked, or
 * automatically after a configured idle time while guns remain. A click opens the box dialog when
 * boxes are pending. Otherwise it takes an empty board point, flies a gun prefab there and creates
 * the board item when the tween ends. InitCount refreshes the counter label after each placement,
 * and the button hides itself once no guns remain. Tutorial progress during the air-drop steps is
 * reported by number through the SDK manager.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class AirDropController : MonoBehaviour {
	public Button AirDropButton;
	public Text GunCountText;
	public GameObject AirDropDialog;
	public GameObject GetTips;

	/// <summary>
	/// Local position captured in Start; InitCount moves the button back here whenever guns are
	/// pending.
	/// </summary>
	private Vector3 starPos;

	private int _openCount;
	private bool _isFristBox;

	/// <summary>
	/// Seconds since the last placement or auto-open check; reset both on a successful placement
	/// and at each check.
	/// </summary>
	private float _autoOpenTime;

	// Use this for initialization
	void Start () {
		starPos = transform.localPosition;
		InitCount();
		AirDropButton.onClick.AddListener(ClickAirDropButton);
	}
	

	// Update is called once per frame
	void Update () {
		#region 自动领取空投盒
		if (AirDropManager.Instance.gunCount <= 0) {
			return;
		}
		_autoOpenTime += Time.deltaTime;
		if (_autoOpenTime >= GameConst.Instance.AutoOpenAirDropBox) {
			_autoOpenTime = 0;
			// When GetUnActiveItem returns 0 the auto-open is skipped; the timer was already
			// reset, so the next attempt waits a full interval.
			if (Game2dController.Instance.GetUnActiveItem() == 0) return;
			ClickAirDropButton();
		}
		#endregion
	}

	public void InitCount ()
	{
		if (AirDropManager.Instance.gunCount > 0) {
			transform.localPosition = starPos;
			GunCountText.gameObject.transform.parent.gameObject.SetActive (true);
			GunCountText.text = AirDropManager.Instance.gunCount.ToString();
		} else {
			// With no guns pending, the label shows the size of the stored gun level list instead
			// and the badge is not activated here.
			GunCountText.text = StorageManager.Instance.storage.gunLevelList.Count.ToString();
		}
	}

	public void ClickAirDropButton ()
	{
		#region 新手教程
		if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.getAirDropGun) {
			// Marks that guns were taken during the tutorial, so report 210 is sent once when the
			// last gun is placed.
			_isFristBox = true;
			_openCount += 1;
			if (_openCount == 1) {
				GameConst.Instance.sdkManager.reportUserGuide (208);
			}
			// The first click in this step reports 208; the second reports 209 and ends the
			// tutorial, so later clicks skip this block.
			if (_openCount >= 2) {
				GameConst.Instance.sdkManager.reportUserGuide (209);
				TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.tutorialEnd;
			}
		}
		#endregion

		if (AirDropManager.Instance.boxCount > 0) {
			if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.openAirDropBox) {
				GameConst.Instance.sdkManager.reportUserGuide (205);
			}
			Instantiate (AirDropDialog, transform.parent.transform.parent).GetComponent<AirDropDialogController> ().Init (this);
		} else if (AirDropManager.Instance.gunCount > 0) {
			// 拆解教程tip
			if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.tutorialEnd && GetTips.activeInHierarchy) {
				GetTips.SetActive (false);
			}

			var point = Game2dController.Instance.GetEmptyPoint ();
			if (point) {
				_autoOpenTime = 0;
				// The chosen point's level is cleared before the flight; CreatNewItem is only
				// called when the 0.3 s tween completes.
				point.GetComponent<ItemController> ().gunData.level = 0;
				int level = AirDropManager.Instance.GetGunLevel ();
				string gunHangingRes = ConfigManager.Instance.GetGunInfomationConfig (level).PrefabeName;
				var gunPrefab = ResourceManager.Instance.LoadResource ("MainGunItem/" + gunHangingRes);
				// Falls back to the Mauser prefab when the configured prefab fails to load.
				gunPrefab = gunPrefab ? gunPrefab : ResourceManager.Instance.LoadResource ("MainGunItem/Mauser");
				GameObject gun = Instantiate (gunPrefab, transform);
				gun.transform.DOMove (point.transform.position, 0.3f).OnComplete (delegate {
					Game2dController.Instance.CreatNewItem (level);
					Destroy (gun);
				});
			} else {
				// Returns before InitCount, so the count and button stay as they were when the
				// board is full.
				GloablCanvasManager.Instance.ShowTips ("位置已满，合成或拖拽拆解回收");
				return;
			}
			InitCount ();
			if (AirDropManager.Instance.gunCount <= 0) {
				this.gameObject.SetActive (false);
				if (_isFristBox) {
					_isFristBox = false;
					GameConst.Instance.sdkManager.reportUserGuide (210);
				}
			}
		} else {
			GloablCanvasManager.Instance.ShowTips ("没有可领取的空投！");
		}
	}

	public void ShowTips()
	{
		GetTips.SetActive (true);
	}
}
