/*
 * Animates a six-step reload indicator. Update lights one bullet icon per interval, and after the
 * sixth it tells the weapon controller the reload is done and hides the panel. ResetPanel grays
 * all icons and restarts the count.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShotLoadingController : MonoBehaviour {
	private float _timePerItem;

	private float _itemTimeLeft;
	[HideInInspector]
	public Sprite LightBulletSprite;
	[HideInInspector]
	public Sprite GrayBulletSprite;

	[HideInInspector]
	public Image[] BulletProgress;

	private GameUIController _controller;

	private void Start()
	{
		_controller = this.gameObject.GetComponentInParent<GameUIController>();
		var gunInfomation = _controller.SceneController.PlayerCharator.CurrentGunInfo;
		// Splits the reload time over six icons: a 1.2-second reload lights one icon every 0.2
		// seconds. BulletProgress needs at least six entries.
		_timePerItem = gunInfomation.ReloadTime / 6;
		_itemTimeLeft = _timePerItem;
	}

	public void ResetPanel()
	{
		_recover();
		_index = 0;
		_itemTimeLeft = _timePerItem;
	}

	private void _setProgerss(int index)
	{
		BulletProgress[index].sprite = LightBulletSprite;
		// Each icon pops to 1.2 scale over 0.2 seconds, then shrinks back to 1 over 0.1 seconds.
		// The lambda captures this call's index.
		BulletProgress[index].transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.2f).OnComplete(() =>
		{
			BulletProgress[index].transform.DOScale(new Vector3(1f, 1, 1), 0.1f);
		});
	}

	private void _recover()
	{
		foreach (var progess in BulletProgress)
		{
			progess.sprite = GrayBulletSprite;
		}
	}

	private void _pull()
	{
		foreach (var progess in BulletProgress)
		{
			progess.sprite = LightBulletSprite;
		}
	}

	private int _index;
	private void Update()
	{
		// Counts scaled time, so a time scale of 0 halts the reload display.
		_itemTimeLeft -= Time.deltaTime;
		if (_itemTimeLeft <= 0) {
			_itemTimeLeft = _timePerItem;
			_setProgerss(_index);
			_index++;
			if (_index >= 6) {
				_index = 0;
				// Invoke looks up the method by its name string, so renaming _hide would break
				// this call.
				this.Invoke("_hide", 0.05f);
			}
		}
	}	

	private void _hide()
	{
		_controller.SceneController.PlayerCharator.WeaponController.ReloadComplete();
		gameObject.SetActive(false);
	}
}
