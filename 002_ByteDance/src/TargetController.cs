/*
 * Represents a shootable target whose reaction to a hit depends on TargetType. Ring targets score
 * by distance from the aim point and add training earnings; diamond and empty targets close and
 * delete themselves; boxes lose HP and break when it runs out. Show and Hide trigger the Open and
 * Close animator states and run their callbacks after the clip length, while _showed decides which
 * hits count. A box with a FractureGeometry child starts an asynchronous fracture that Update
 * polls and hands to Explode; without one, its children are hidden and an effect is spawned. Init
 * must supply the scene controller before Hit is called.
 */
using DG.Tweening;
using SolsaNor;
using UnityEngine;
using UnityEngine.UI;

public class TargetController : MonoBehaviour
{
    /// <summary>
    /// Used by the player controller as divisors of Screen.width to size the near-aim window, so
    /// larger values give a smaller window.
    /// </summary>
    public float AimmingMinOffset = 20;
    public float AimmingMaxOffset = 25;
    public float AimmingStopMin = 150;
    public float AimmingStopMax = 200;


    //目标类型
    public TargetObjectType TargetType = TargetObjectType.RingTargetNormal;
    //是否随机生成存放靶子的位置
    public bool RandomGeneratePos = true;
    public float GeneratePosXMin;
    public float GeneratePosXMax;
    public float GeneratePosZMin;
    public float GeneratePosZMax;
    public float GeneratePosYMin;
    public float GeneratePosYMax;

    public int TargetID
    {
        get
        {
            return _targetID;
        }
        set
        {
            _targetID = value;
        }
    }

    //靶子血量
    public float ObjectHP = float.MaxValue;

    /// <summary>
    /// 注视点
    /// </summary>
    public GameObject AimLocation;
    /// <summary>
    /// 爆炸力
    /// </summary>
    public float ExplosionForce = 50;
    /// <summary>
    /// 爆炸半径
    /// </summary>
    public float ExplosionRadius = 5;
    //靶子半径Ring最小尺寸
    public float TargetMinRadius = 0.1f;

    public AudioSource HitAudio;
    public AudioSource DestroyAudio;

    public GameObject DestoryEffect;

    //关闭之前的延迟
    public float CloseDely = 2.5f;

    private int _targetID;

    /// <summary>
    /// Raised from OnDestroy, however the object ends up destroyed.
    /// </summary>
    public event System.Action OnTargetDestory;

    /// <summary>
    /// Captured in Awake from the inspector value of ObjectHP, before any damage, so it keeps the
    /// starting HP.
    /// </summary>
    float _objectMaxHP = float.MaxValue;

    public float ObjectMaxHP
    {
        get
        {
            return _objectMaxHP;
        }
        set
        {
            _objectMaxHP = value;
        }
    }

    GameSceneController _sceneController;
    FractureGeometry _fractureCeometry;
    Vector3 _impactPoint;

    protected GameSceneController SceneController
    {
        get { return _sceneController; }
    }

    public void Init(GameSceneController sceneController)
    {
        _sceneController = sceneController;
    }

    private void Awake()
    {
        // Without a FractureGeometry child, a destroyed box takes the hide-children-and-effect
        // path.
        _fractureCeometry = GetComponentInChildren<FractureGeometry>();
        _objectMaxHP = ObjectHP;
        // Mutes the hit and destroy sounds when music is off at spawn; later changes to the
        // setting are not applied here.
        _offMusic(!AudioManager.Instance.MusicStatus);
    }

    public virtual void Show(System.Action action)
    {
        // Repeated calls while shown are ignored.
        if (_showed)
        {
            return;
        }

        Animator animator = GetComponent<Animator>();
        // The callback runs only when an Animator exists, delayed by the Open clip's length. With
        // no such clip, the delay stays at float.MinValue.
        if (animator)
        {
            animator.SetTrigger("Open");
            float delayTime = float.MinValue;

            AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
            for (int i = 0; i < clips.Length; i++)
            {
                if (clips[i].name == "Open")
                {
                    delayTime = clips[i].averageDuration;
                    break;
                }
            }

            Loom.QueueOnMainThreadWithDely(() =>
            {
                if (action != null)
                {
                    action();
                }
            }, delayTime);
        }

        // Hits start counting 0.3 seconds after Show, independent of the animation.
        Loom.QueueOnMainThreadWithDely(() =>
        {
            _showed = true;
        }, 0.3f);
    }

    public virtual void Hide(System.Action action)
    {
        if (!_showed) return;
        // Cleared at once, so hits landing during the Close animation neither hide the target
        // again nor count it twice.
        _showed = false;
        Animator animator = GetComponent<Animator>();
        if (animator)
        {
            animator.SetTrigger("Close");
            float delayTime = float.MinValue;

            AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
            for (int i = 0; i < clips.Length; i++)
            {
                if (clips[i].name == "Close")
                {
                    delayTime = clips[i].averageDuration;
                    break;
                }
            }

            Loom.QueueOnMainThreadWithDely(() =>
            {
                if (action != null)
                {
                    action();
                }
            }, delayTime);
        }
    }

    /// <summary>
    /// Clears the shown flag and runs the callback straight away; subclasses may override this.
    /// </summary>
    public virtual void DestoryObject(System.Action action)
    {
        _showed = false;
        if (action != null)
        {
            action();
        }
    }

    public virtual void Hit(RaycastHit hit)
    {
        if(HitAudio)
        {
            // A box plays the hit sound only if the hit leaves it alive. For example, HP 30 with
            // damage 10 plays it, but HP 10 does not, leaving the kill to the destroy sound.
            if(TargetType == TargetObjectType.ObjectBox)
            {
                if (ObjectHP - _sceneController.PlayerCharator.WeaponController.WeaponDamage > 0)
                {
                    HitAudio.PlayOneShot(HitAudio.clip);
                }
            }
            else
            {
                HitAudio.PlayOneShot(HitAudio.clip);
            }
        }

        switch (TargetType)
        {

            case TargetObjectType.RingTargetDiamond:
                if (_showed)
                {
                    Hide(() => {
                        Destroy(gameObject);
                    });
                    // Counts each diamond target once by instance ID, so two hits on the same
                    // object add only one.
                    if(InfoManager.Instance.lastTargetId != gameObject.GetInstanceID())
                    {
                        InfoManager.Instance.lastTargetId = gameObject.GetInstanceID();
                        InfoManager.Instance.hitDiamondTargetCount++;
                    }
                    _sceneController.UIController.UpdateTargetHitNoitfy(TargetType, 0, hit);
                }
                break;
            case TargetObjectType.RingTargetEmpty:
                if (_showed)
                {
                    Hide(() => {
                        Destroy(gameObject);
                    });
                    _sceneController.UIController.UpdateTargetHitNoitfy(TargetType,0,hit);
                }
                break;

            case TargetObjectType.RingTargetNormal:
                // The hit is moved into the AimLocation parent's local space and flattened onto
                // the target plane, so only in-plane distance from the centre scores.
                Vector3 ringHitPos = AimLocation.transform.parent.worldToLocalMatrix.MultiplyPoint(hit.point);
                ringHitPos.z = 0;
                Vector3 radius = AimLocation.transform.localPosition - ringHitPos;
                // Each TargetMinRadius of distance costs a point. With 0.1, a hit 0.25 away scores
                // 10 - 2 = 8, and anything nearer than 0.1 scores 10.
                var ringScore = 10 - Mathf.FloorToInt(radius.magnitude / TargetMinRadius);
                // Earnings scale with the ring score: a score of 10 adds averageEarning times the
                // training hit reward.
                InfoManager.Instance.TrainningEarnning += ringScore * InfoManager.Instance.averageEarning * 0.1 * GameConst.Instance.GetTrainHitreward;
                _sceneController.UIController.UpdateTargetHitNoitfy(TargetType, ringScore, hit);
                break;
            case TargetObjectType.NewRingTargetNormal:
                Vector3 newRingHitPos = AimLocation.transform.parent.worldToLocalMatrix.MultiplyPoint(hit.point);
                newRingHitPos.z = 0;
                Vector3 newRingOffset = AimLocation.transform.localPosition - newRingHitPos;
                var score = 10 - Mathf.FloorToInt(newRingOffset.magnitude / TargetMinRadius);
                InfoManager.Instance.TrainningEarnning += score * InfoManager.Instance.averageEarning * 0.1 * GameConst.Instance.GetTrainHitreward;
                // A centre hit also adds a bonus score chosen by fire mode and refreshes the score
                // UI.
                if(score >= 10)
                {
                    if(_sceneController.PlayerCharator.WeaponController.Semi)
                    {
                        InfoManager.Instance.score += (int)GameConst.Instance.TarinAttackScore["single_shot"];
                    }
                    else
                    {
                        InfoManager.Instance.score += (int)GameConst.Instance.TarinAttackScore["continuous_shot"];
                    }
                    _sceneController.UIController.UpdateScore();
                }
                _sceneController.UIController.UpdateTargetHitNoitfy(TargetType, score, hit);
                break;
            case TargetObjectType.ObjectBox:
                // Every box hit, including the killing one, subtracts weapon damage and pays the
                // per-hit workshop earning.
                ObjectHP -= _sceneController.PlayerCharator.WeaponController.WeaponDamage;
                InfoManager.Instance.WorkshopEarning += InfoManager.Instance.averageEarning * GameConst.Instance.GetCustomsHitreward;
                if (ObjectHP <= 0)
                {
                    DestoryObject(() => {
                        (SceneController as LevelBaseSceneController).PlayShaderEffect();
                        if (_fractureCeometry != null)
                        {

                            // Fracture takes the impact point in the target's local space, while
                            // _impactPoint keeps the world point.
                            var localImpactPoint = transform.worldToLocalMatrix.MultiplyPoint(hit.point);
                            _impactPoint = hit.point;
                            _fractureResult = _fractureCeometry.Fracture(localImpactPoint);
                            // The object lingers five seconds so fragments and effects can play
                            // out before removal.
                            Destroy(gameObject, 5f);

                        }
                        else
                        {
                            if(DestroyAudio)
                            {
                                DestroyAudio.Play();
                            }

                            // Children are deactivated rather than destroyed, so the root can
                            // still play audio and host the effect until it is removed.
                            for (int i=0;i<transform.childCount;i++)
                            {
                                transform.GetChild(i).gameObject.SetActive(false);
                            }

                            Destroy(gameObject, 5f);

                            if (DestoryEffect)
                            {
                                GameObject effect = GameObject.Instantiate(DestoryEffect);
                                effect.transform.SetParent(transform, false);
                            }
                        }
                    });
                }
                _sceneController.UIController.UpdateTargetHitNoitfy(TargetType, 0, hit);
                break;
        }
    }


    void Explode(GameObject root,Bounds bounds)
    {
        if(DestroyAudio)
        {
            DestroyAudio.Play();
        }
        if(DestoryEffect)
        {
            GameObject effect = GameObject.Instantiate(DestoryEffect);
            effect.transform.SetParent(transform, false);
            Destroy(effect, 5f);
        }

        // The explosion centre is the centre of the whole mesh bounds, moved into world space
        // through the pieces root.
        Vector3 point = root.transform.localToWorldMatrix.MultiplyPoint(bounds.center);
        Transform tf = root.transform;
        // Only direct children of the pieces root that have a Rigidbody are pushed, each with 0.5
        // to 1.5 times ExplosionForce.
        for(int i=0;i<tf.childCount;i++)
        {
            var rb = tf.GetChild(i).GetComponent<Rigidbody>();
            if(rb != null)
            {
                rb.AddExplosionForce(ExplosionForce * UnityEngine.Random.Range(0.5f, 1.5f), point, ExplosionRadius);
            }
        }
    }


    AsyncFractureResult _fractureResult;
    bool _showed = false;

    public bool Showed
    {
        get
        {
            return _showed;
        }
        set
        {
            _showed = value;
        }
    }

    protected void Update()
    {
        // Polls the async fracture each frame; clearing the field makes Explode run once per
        // fracture.
        if(_fractureResult != null && _fractureResult.IsComplete)
        {
            Explode(_fractureResult.PiecesRoot, _fractureResult.EntireMeshBounds);
            _fractureResult = null;
        }
    }

    private void OnDestroy()
    {
        // Stops any DOTween tweens on this transform before notifying listeners.
        transform.DOKill();
        if(OnTargetDestory != null)
        {
            OnTargetDestory();
        }
    }

    /// <summary>
    /// 控制靶子音量
    /// </summary>
    /// <param name="off"></param>
    private void _offMusic(bool off)
    {
        // Volume toggles only between 0 and 1, and only for sources that are assigned.
        if (off)
        {
            if (HitAudio)
                HitAudio.volume = 0;
            if (DestroyAudio)
                DestroyAudio.volume = 0;
        }
        else
        {
            if (HitAudio)
                HitAudio.volume = 1;
            if (DestroyAudio)
                DestroyAudio.volume = 1;
        }
    }
}
