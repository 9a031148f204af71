/*
 * Drives a gun through Animator triggers and animation-event callbacks. Fire spends a round and
 * triggers the fire animation, whose key frames call Shoot, CasingRelease and ShotComplete. Reload
 * triggers the reload animation, which calls ReloadStart and ReloadComplete. Shoot casts one ray
 * per pellet from the character's eye with random spread, passes hits to a TargetController on the
 * collider's parent or reports a miss to the UI, and leaves a spark. The _reloading flag blocks
 * Fire and Shoot until reload completes, and Init must supply the owning character before any
 * callback that uses _charactor.
 */
using System;
using UnityEngine;

public class WeaponController : MonoBehaviour {
	public GameObject BulletPrefab;
	public GameObject CasingPrefab;
	public GameObject MuzzleFlashPrefab;

	public Transform BarrelTransform;
	public Transform CasingExitLocation;

	/// <summary>
	/// Length of each hit ray; anything farther gets no hit handling or effect.
	/// </summary>
	public float ShotRanage = 100;
	public int StoreBulletNum = 6;
	public float WeaponDamage {
		get {
			return _weaponDamage;
		}
		set {
			_weaponDamage = value;
		}
	}

	public float RecoilY = 20;
	public float RecoilX = 20;
	public float RecoilSpeed = 0.75f;
	public float RecoverRecoilSpeed = 0.75f;
	public float SpringDamp = 20;
	public float SpringFrequence = 15;
	/// <summary>
	/// Maximum offset added to the x and y of the forward vector before it is turned into world
	/// space; 0 gives perfectly straight shots.
	/// </summary>
	public float AccuracyRange;
	public float AimmingSpeed = 0.15f;
	public float ShakingSpeed = 0.01f;
	public float AimmingOffset = 3.5f;

	public bool Semi = true;
	/// <summary>
	/// Number of rays, and optional physical bullets, cast per Shoot.
	/// </summary>
	public int AmmonCount = 1;
	public float AutoModeShotDely = 0.2f;
	/// <summary>
	/// A physical bullet is spawned only when this is positive and a prefab is set; hit detection
	/// relies on the ray either way.
	/// </summary>
	public float shotPower;

	public GameObject Spark;

	private Animator _animator;
	private PlayerCharatorController _charactor;
	private int _currentBullet;
	public int CurrentBullet {
		get {
			return _currentBullet;
		}
	}
	private float _weaponDamage = 0.6f;

	public int AutoShotTime = int.MaxValue;

	private bool _shotting;
	public bool Shotting {
		get {
			return _shotting;
		}
	}
	private bool _reloading;

	public AudioSource FireAudio;
	public AudioSource ReloadAudio;

	public GameObject AimObject;

	#region Action
	public event Action ShotAction;
	public event Action ReloadAction;
	public event Action ShotCompleteAction;
	#endregion

	private void Start() {
		if (BarrelTransform == null) {
			BarrelTransform = transform;
		}
		_animator = GetComponent<Animator>();
		// Both clips are muted when music is switched off at start.
		_offMusic(!AudioManager.Instance.MusicStatus);
	}

	public void Init(PlayerCharatorController charator) {
		_charactor = charator;
		// Forced so the magazine fills even though no reload is in progress.
		ReloadComplete(true);
	}

	public void PrewarmGunEffect() {
		// Spawns each effect once at z -1000, far from play, and destroys it after 10 seconds.
		Destroy(Instantiate(Spark, new Vector3(0, 0, -1000), new Quaternion()), 10);
		Destroy(Instantiate(MuzzleFlashPrefab, new Vector3(0, 0, -1000), new Quaternion()), 10);
	}

	public void Reload() {
		if (_reloading) {
			return;
		}
		_reloading = true;
		_animator.SetTrigger("Reload");
		if (ReloadAudio) {
			ReloadAudio.Play();
		}
	}

	//UI调用的
	public void Fire() {
		if (_reloading) {
			return;
		}
		// The round is spent when the animation is triggered, not when Shoot runs. At zero rounds
		// nothing happens, and reloading is left to the caller.
		if (_currentBullet > 0) {
			_animator.SetTrigger("Fire");
			_currentBullet--;
		}
	}


	//开枪的动画的关键帧调用
	public void Shoot() {
		if (_reloading) {
			return;
		}

		#region  音效
		// 射击音效
		if (FireAudio) {
			FireAudio.PlayOneShot(FireAudio.clip);
		}
		#endregion

		#region 新手教程
		if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame ||
			(TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.secondGame && _charactor.SceneController.GetType() == typeof(WorkshopSceneController))) {
			if ((_charactor.SceneController as WorkshopSceneController).isTutorial) {
				(_charactor.SceneController as WorkshopSceneController).GoOnTutorial();
				if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.secondGame) {
					((_charactor.SceneController as WorkshopSceneController).UIController as WorkshopGameUIController).DartleTutorialUI.SetActive(true);
				}
			}
		}
		#endregion

		Destroy(Instantiate(MuzzleFlashPrefab, BarrelTransform.position, BarrelTransform.rotation), 0.5f);
		//实例化子弹

		_shotting = true;
		// _shotting stays true until the ShotComplete animation event clears it.
		for (int i = 0; i < AmmonCount; i++) {
			if (shotPower > 0 && BulletPrefab != null) {
				GameObject bullet = Instantiate(BulletPrefab, BarrelTransform.position, BarrelTransform.rotation);
				bullet.GetComponent<Rigidbody>().AddForce(BarrelTransform.forward * shotPower);
				Destroy(bullet, 5f);
			}

			// Example: AccuracyRange 0.05 can tilt the eye's forward by up to 0.05 units sideways
			// and up or down, chosen separately for each ray.
			var shootDirection = _charactor.Eye.transform.TransformDirection(
				Vector3.forward + new Vector3(UnityEngine.Random.Range(-AccuracyRange, AccuracyRange), UnityEngine.Random.Range(-AccuracyRange, AccuracyRange))
			);
			RaycastHit hit;
			if (Physics.Raycast(_charactor.Eye.transform.position, shootDirection, out hit, ShotRanage)) {
				// Targets are found on the parent of the collider that was hit, so target
				// colliders must be child objects; a collider on a root object is no target.
				var target = hit.collider.gameObject.transform.parent?.GetComponent<TargetController>();
				if (target) {
					target.Hit(hit);
					_playHitEffect(hit, shootDirection, true);
				} else {
					_charactor.SceneController.UIController.UpdateNoHitNotify(hit);
					_playHitEffect(hit, shootDirection, false);
				}
			}
		}

		if (ShotAction != null) {
			ShotAction();
		}
	}

	//抛出弹壳
	public void CasingRelease() {
		GameObject clone;
		clone = Instantiate(CasingPrefab, CasingExitLocation.position, CasingExitLocation.rotation);
		var body = clone.GetComponent<Rigidbody>();
		body.AddExplosionForce(550f, (CasingExitLocation.position - CasingExitLocation.right * 0.3f - CasingExitLocation.up * 0.6f), 1f);
		body.AddTorque(new Vector3(0, UnityEngine.Random.Range(100f, 500f), UnityEngine.Random.Range(10f, 1000f)), ForceMode.Impulse);
		// Casings are spun randomly and removed after half a second.
		Destroy(clone, 0.5f);
	}

	public void ShotComplete() {
		//开枪动画结束后关键帧调用
		_shotting = false;
		if (ShotCompleteAction != null) {
			ShotCompleteAction();
		}
	}

	//开始Reload动画的时候，打开面板倒计时
	public void ReloadStart() {
		_charactor.SceneController.UIController.ShowReloadNotify();
	}

	public void ReloadComplete() {
		ReloadComplete(false);
	}

	//reload动画结束
	public void ReloadComplete(bool force) {
		// Without force, a stray ReloadComplete while not reloading does nothing.
		if (!force && !_reloading) {
			return;
		}
		_reloading = false;
		// Only tops up: a count already at or above StoreBulletNum is left unchanged.
		if (_currentBullet < StoreBulletNum) {
			_currentBullet = StoreBulletNum;
		}
		if (ReloadAction != null) {
			ReloadAction();
		}

		_charactor.SceneController.UIController.HideReloadNotify();
	}

	private void _playHitEffect(RaycastHit hit, Vector3 hitDirection, bool hitTarget) {
		var rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
		GameObject hole = Instantiate(
			Spark,
			hit.point,
			rotation);
		// Parented to the hit collider so the spark moves with it; it lasts 60 s on targets and 10
		// s elsewhere.
		hole.transform.SetParent(hit.collider.transform, true);
		if (hitTarget) {
			Destroy(hole, 60);
		} else {
			Destroy(hole, 10);
		}
	}

	private void _offMusic(bool off) {
		if (off) {
			if (FireAudio) {
				FireAudio.volume = 0;
			}
			if (ReloadAudio) {
				ReloadAudio.volume = 0;
			}
		} else {
			if (FireAudio) {
				FireAudio.volume = 1;
			}
			if (ReloadAudio) {
				ReloadAudio.volume = 1;
			}
		}
	}
}
