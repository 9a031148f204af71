/*
 * Fades targetImage from transparent up to targetAlpha and back, looping with a yoyo, each time
 * the object is enabled. The tween is rebuilt in OnEnable and killed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class AlphaEffect : MonoBehaviour
{
    public Image targetImage;
    public float targetAlpha = 1.0f;
    public int loopCount = -1;
    public float aniTime = .7f;
    public bool isBlack = true;
    public bool IgnoreTimeScale = false;

    private Tween _tween = null;
    private Color _startColor;
    private Color _targetColor;

    void Awake()
    {
        // Both colors keep the image's RGB as it is at Awake, so later tint changes are not picked
        // up.
        _startColor = new Color(targetImage.color.r, targetImage.color.g, targetImage.color.b, 0);
        _targetColor = new Color(targetImage.color.r, targetImage.color.g, targetImage.color.b, targetAlpha);
    }

    void OnEnable()
    {
        _tween.Restart();
        targetImage.color = _startColor;
         // With isBlack set, a fade back to transparent is started once the loops finish. A
         // loopCount of -1 means the loops never finish.
         _tween = targetImage.DOColor(_targetColor, aniTime).OnComplete(()=> {
            if (isBlack)
                targetImage.DOColor(_startColor, aniTime);
        }).SetLoops(loopCount,LoopType.Yoyo);
        // A true value runs the tween on unscaled time, so it keeps playing while timeScale is 0.
        _tween.SetUpdate(IgnoreTimeScale);
    }

    void OnDisable()
    {
        _tween.Kill(false);
    }
}
