/*
 * Plays the click sound effect at volume 1 whenever a pointer goes down on this object, which must
 * also carry a Selectable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Selectable))]
public class SelectableClickSound : UIBehaviour, IPointerDownHandler
{
    #region Interface 声音接口
    /// <summary>
    /// 点击按钮事件
    /// </summary>
    /// <param name="pointerEventData"></param>
    public void OnPointerDown(PointerEventData pointerEventData)
    {
        AudioManager.Instance.PlayEffect(AudioName.click, 1f);
    }
    #endregion
}
