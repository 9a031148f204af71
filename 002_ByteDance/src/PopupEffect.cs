/*
 * Plays a one-shot scale-in each time the object is enabled. dialog snaps to 0.2 scale and grows
 * to 1.05 over 0.15 seconds, then settles to 1 over 0.05 seconds. dialogIcon waits Interval, grows
 * from its current scale to 1.3 over 0.3 seconds, then returns to 1 over 0.1 seconds.
 * IgnoreTimeScale defaults to true, so popups animate even when timeScale is 0.
 */
using DG.Tweening;
using UnityEngine;

public class PopupEffect : MonoBehaviour
{
    public enum PopupType
    {
        dialog,
        dialogIcon,
    }
    public PopupType popupType = PopupType.dialog;

    private Sequence _sequence;
    public bool IgnoreTimeScale = true;
    public float Interval = .1f;

    void OnEnable()
    {
        _sequence = DOTween.Sequence();
        _sequence.SetUpdate(IgnoreTimeScale);

        switch (popupType)
        {
            case PopupType.dialog:
                transform.localScale = new Vector3(.2f, .2f, .2f);
                _sequence.Append(transform.DOScale(new Vector3(1.05f, 1.05f, 1.05f), .15f).SetEase(Ease.InOutQuad)).AppendInterval(0)
                    .Append(transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), .05f).SetEase(Ease.InSine));
                break;
            case PopupType.dialogIcon:
                _sequence.AppendInterval(Interval)
                    .Append(transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), .3f).SetEase(Ease.InOutQuad)).AppendInterval(0)
                    .Append(transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), .1f).SetEase(Ease.InSine));
                break;
            default:
                break;

        }
    }

    void OnDisable()
    {
        // Passing false leaves the scale wherever the animation stopped rather than completing it.
        _sequence.Kill(false);
    }
}
