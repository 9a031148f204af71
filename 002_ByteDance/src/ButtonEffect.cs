/*
 * Shrinks the object to 0.9 scale over 0.2 seconds on pointer press and restores scale 1 on
 * release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ButtonEffect : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private Tween _tween;

    void Start()
    {
        _tween.SetAutoKill(false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _tween = transform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.2f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _tween = transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f);
    }
}
