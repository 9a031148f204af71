/*
 * Plays a looping hint animation chosen by type, built fresh in OnEnable and killed in OnDisable.
 * scale pulses the object between scaleSize and 1. slider moves it right by its own rect width and
 * restarts. sliderToShow moves it toward ShowAreaBox and restarts. ResetScale rebuilds the pulse
 * on demand.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FingerEffect : MonoBehaviour
{

    public enum EffectType
    {
        slider,
        scale,
        sliderToShow,
    }
    public EffectType type = EffectType.scale;
    public GameObject ShowAreaBox;
    public float scaleSize = 1.1f;
    public float scaleTime = .3f;
    private Sequence _sequence;
    /// <summary>
    /// A true value runs the sequence on unscaled time.
    /// </summary>
    public bool IgnoreTimeScale = false;
    void OnEnable()
    {
        _sequence = DOTween.Sequence();
        _sequence.SetUpdate(IgnoreTimeScale);
        RectTransform selfRect = gameObject.GetComponent<RectTransform>();
        // The rect width sets how far slider and sliderToShow move.
        float selfWidth = selfRect.rect.width;
        switch (type)
        {
            case EffectType.scale:
                // Grows to scaleSize over scaleTime, then shrinks to 1. The shrink tween carries
                // its own endless yoyo inside the sequence, and the sequence also loops endlessly.
                _sequence.Append(transform.DOScale(new Vector3(scaleSize, scaleSize, scaleSize), scaleTime)).AppendInterval(0).Append(transform.DOScale(new Vector3(1f, 1f, 1f), scaleTime).SetLoops(-1,LoopType.Yoyo));
                _sequence.SetLoops(-1,LoopType.Yoyo);
                break;
            case EffectType.slider:
                // With width 100 at local x 20, each pass runs from x 20 to x 120 over 1 second,
                // then jumps back.
                Vector3 endPos = new Vector3(selfRect.localPosition.x + selfWidth, selfRect.localPosition.y, selfRect.localPosition.z);
                _sequence.Append(selfRect.DOLocalMove(endPos, 1).SetLoops(-1,LoopType.Restart));
                _sequence.SetLoops(-1,LoopType.Restart);
                break;
            case EffectType.sliderToShow:
                RectTransform showAreaRect = ShowAreaBox.GetComponent<RectTransform>();
                // When the first point's gun level is -1, the start is first shifted right by one
                // width.
                if (Game2dController.Instance.PointList[0].gunData.level == -1)
                {
                    selfRect.localPosition = new Vector3(selfRect.localPosition.x + selfWidth, selfRect.localPosition.y, selfRect.localPosition.z);
                }
                // ShowAreaBox's localPosition is used directly as a target in this object's parent
                // space.
                _sequence.Append(selfRect.DOLocalMove(showAreaRect.localPosition, 1.2f).SetLoops(-1, LoopType.Restart));
                _sequence.SetLoops(-1, LoopType.Restart);
                break;
        }
    }
    void OnDisable()
    {
        _sequence.Kill();
    }
    public void ResetScale()
    {
        // Passing false stops the old sequence where it stands instead of jumping it to its end.
        _sequence.Kill(false);
        _sequence = DOTween.Sequence().SetUpdate(IgnoreTimeScale);
        // Unlike OnEnable, the rebuilt sequence gets no outer SetLoops, so only the inner shrink
        // tween repeats.
        _sequence.Append(transform.DOScale(new Vector3(scaleSize, scaleSize, scaleSize), scaleTime)).AppendInterval(0).Append(transform.DOScale(new Vector3(1f, 1f, 1f), scaleTime).SetLoops(-1, LoopType.Yoyo));
    }
}
