/*
 * Opens a box when clicked or after 2.5 seconds, whichever comes first. It initialises the linked
 * ItemController at level 1 or 2, then destroys itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FlyBoxController : MonoBehaviour
{
    private float _autoOpenTime = 2.5f;
    public Button button;
    private ItemController _itemController;

    public void Init(ItemController itemController)
    {
        _itemController = itemController;
        button.onClick.AddListener(_onClick);
    }

    private void _onClick()
    {
        var roll = new System.Random().Next(1, 101);
        var boxLevel = 1;
        // roll runs from 1 to 100, so a "level_2" value of 30 gives level 2 on rolls 1–30, about
        // 30 percent of opens.
        if (roll <= (int)GameConst.Instance.FlyBoxConfig["level_2"])
        {
            boxLevel = 2;
        }
        _itemController.InitItem(boxLevel,true);
        Destroy(gameObject);
    }
    
    void Update()
    {
        _autoOpenTime -= Time.deltaTime;
        if (_autoOpenTime <= 0)
        {
            _onClick();
        }
    }
}
