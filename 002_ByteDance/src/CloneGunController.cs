/*
 * Drag copy of a gun item. Init copies the source ItemController's gun sprite, rotation and size,
 * and the trigger callbacks record every collider that overlaps the copy. When the drag ends,
 * StopMove takes the nearest overlapping transform and acts on its tag or its ItemController. A
 * drop on the show area changes the displayed gun, and a drop on Sell sells the source gun for
 * gold. An empty slot receives the gun, a slot of the same level merges through Upgrade, and a
 * different level swaps. Any other drop, or a refused sell or upgrade, tweens the copy back to the
 * source and destroys it. During the compoundGun tutorial step most drops just discard the copy.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SolsaNor;

public class CloneGunController : MonoBehaviour
{
    List<Transform> _transFormList = new List<Transform>();
    ItemController _parentCotroller;
    GameObject _parent;
    Tween _tween;

    public GameObject parent
    {
        set
        {
            _parent = value;
        }
    }

    public void Init(ItemController itemController)
    {
        _parentCotroller = itemController;
        _parent = _parentCotroller.gameObject;
        //根据父物体，给本物体传递参数
        SetSprite(_parentCotroller.Gun);
    }

    /// <summary>
    /// 设置精灵，从某个物体复制其中的精灵等参数过来
    /// </summary>
    /// <param name="gameObject">目标物体</param>
    public void SetSprite(GameObject gameObject)
    {
        RectTransform rt = gameObject.GetComponent<RectTransform>();
        RectTransform trt = GetComponent<RectTransform>();

        trt.localRotation = rt.localRotation;

        trt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rt.sizeDelta.x);
        trt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rt.sizeDelta.y);
        GetComponent<Image>().sprite = gameObject.GetComponentInChildren<Image>().sprite;
    }

    private void OnEnable()
    {
        // The list is rebuilt on each enable, so a reused object starts with no overlaps.
        _transFormList = new List<Transform>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Contains prevents duplicates when a collider re-enters, and exit removes it, so the list
        // holds only current overlaps.
        if (!_transFormList.Contains(collision.transform))
        {
            _transFormList.Add(collision.transform);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (_transFormList.Contains(collision.transform))
        {
            _transFormList.Remove(collision.transform);
        }
    }

    Transform _getMinDistance()
    {
        Transform transformMin = null;
        // Squared distances keep the same order as real distances without a square root. An empty
        // list returns null.
        float disitance = Single.MaxValue;
        foreach (Transform transform in _transFormList)
        {
            float newDistance = (this.transform.position - transform.position).sqrMagnitude;
            if (newDistance < disitance)
            {
                disitance = newDistance;
                transformMin = transform;
            }
        }
        return transformMin;
    }

    /// <summary>
    /// 停止移动，触发碰撞值，处理相关逻辑
    /// </summary>
    public void StopMove()
    {
        Game2dController.Instance.DestoryFinger();
        Transform transformMin = _getMinDistance();

        // transformMin is null when nothing overlaps, and itemController is null when the target
        // has no ItemController.
        ItemController itemController = transformMin ? transformMin.gameObject.GetComponent<ItemController>() : null;
        if (transformMin && transformMin.tag == "ShowArea")
        {
            AudioManager.Instance.PlayEffect(AudioName.switch_gun);
            // Dropping a gun of level 3 or higher on the show area sets ShowThirdLevelGun once.
            if (_parentCotroller.gunData.level >=3)
            {
                if (!StorageManager.Instance.storage.ShowThirdLevelGun)
                {
                    StorageManager.Instance.storage.ShowThirdLevelGun = true;
                }
            }
            Destroy(gameObject);
            // In the compoundGun step the copy is removed without changing the shown gun.
            if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.compoundGun)
            {
                return;
            }
            if (StorageManager.Instance.storage.showGunData.level != _parentCotroller.gunData.level)
            {
                StorageManager.Instance.storage.showGunData.level = _parentCotroller.gunData.level;
                Game2dController.Instance.UpdateShowItem();
                Game2dController.Instance.ShowChangeGunEffect();
                return;
            }
        }
        //如果拖动的目标是出售按钮的话
        if (transformMin && transformMin.tag == "Sell")
        {
            if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.compoundGun)
            {
                Destroy(gameObject);
                return;
            }
            // Selling is refused when GetActiveItem returns 1; the copy goes back and a tip is
            // shown.
            if (Game2dController.Instance.GetActiveItem() == 1)
            {
                _moveToParentPos();
                GloablCanvasManager.Instance.ShowTips("只有一个不能出售！！");
                return;
            }
            Destroy(gameObject);
            // The payout is FastBuyManager's initial price for the source level, and the source
            // slot is cleared afterwards.
            double price = FastBuyManager.Instance.GetInitialPrice(_parentCotroller.gunData.level);
            Game2dController.Instance.AddGold(price);
            Game2dController.Instance.ShowSellEffect();
            GloablCanvasManager.Instance.ShowTips("出售,获得金币: " + EarningsManager.Instance.NumberFormat(price));
            _parentCotroller.CleanItem();
            if (Game2dController.Instance.FirstOverLevelTips.activeInHierarchy)
            {
                Game2dController.Instance.FirstOverLevelTips.SetActive(false);
            }
        }
        //如果目标是项目节点
        else if (itemController && _transFormList.Count != 0 && itemController != _parentCotroller && itemController.IsLock == false && itemController.IsBox == false)
        {
            if (itemController.IsEmpty)
            {
                if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.compoundGun)
                {
                    Destroy(gameObject);
                    return;
                }
                // The level is saved before CleanItem resets the source, so the target can be
                // filled with it.
                int level = _parentCotroller.gunData.level;
                _parentCotroller.CleanItem();
                itemController.InitItem(level);
                Destroy(gameObject);
            }
            //如果移动目标不是空的，对比父子之间相同则升级，不同则交换
            else
            {
                if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.compoundGun && itemController.gunData.parentId > 1)
                {
                    Destroy(gameObject);
                    return;
                }
                if (_parentCotroller.gunData.level != itemController.gunData.level)
                {
                    // For different levels the source's level is saved first, because the source
                    // is reinitialised with the target's level before the target gets it.
                    int level = _parentCotroller.gunData.level;
                    _parentCotroller.InitItem(itemController.gunData.level);
                    itemController.InitItem(level);
                }
                else
                {
                    // Upgrade returning false means the target is already at the top level. The
                    // copy then goes back, and the source keeps its gun.
                    if (itemController.Upgrade())
                    {
                        _parentCotroller.CleanItem();
                        Game2dController.Instance.compoundInterval = 0;
                    }
                    else
                    {
                        GloablCanvasManager.Instance.ShowTips("已达到最高等级！");
                        _moveToParentPos();
                        return;
                    }
                }
                Destroy(gameObject);
            }
        }
        else
        {
            _moveToParentPos();
        }
    }

    void _moveToParentPos()
    {
        // This is the only path that destroys the copy later, in OnComplete after the 0.2 s move,
        // once the overlap list is cleared.
        _tween = transform.DOMove(_parent.transform.position, 0.2f).OnComplete(() =>
        {
            _transFormList.Clear();
            Destroy(gameObject);
        });
    }
}
