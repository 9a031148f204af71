/*
 * Shows a floating hit label pinned to a world position. ShowHitNotify fills in the text and icon
 * and can play a pop, rise and fade that destroys the object when the rise ends. Update reprojects
 * the stored hit point into canvas coordinates every frame.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TraingHitNotifyController: MonoBehaviour
{
    public Text RingHitText;
    public GameObject NotifyContent;
    public GameObject NotifyGoldIcon;
    public GameObject NotifyDiamonIcon;
     
    public GameObject Content;
    public float AnimationYOffset = 25;
    public float AnimationDuring = 0.6f;
    public AnimationCurve EaseCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public AnimationCurve FadeEaseCurve = AnimationCurve.Linear(0, 0, 1, 1);
    

    private Vector3 _tracingPos;
    private Camera _eye;
    private RectTransform _rectTransform;
    private Canvas _canvas;
    private CanvasGroup _canvasGroup;
    private DG.Tweening.Tween _tween;
    

    void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();

        RectTransform NotifyContentRectTransform = this.NotifyContent.GetComponent<RectTransform>();
        // Half the time the content is mirrored to the other side of centre. Either way it gets a
        // horizontal jitter of -30 to 29 units from the integer Random.Range.
        if (Random.Range(0, 1f) < 0.5f)
        {
            NotifyContentRectTransform.anchoredPosition = new Vector2(-NotifyContentRectTransform.anchoredPosition.x + Random.Range(-30,30), NotifyContentRectTransform.anchoredPosition.y);
        }
        else
        {
            NotifyContentRectTransform.anchoredPosition = new Vector2(NotifyContentRectTransform.anchoredPosition.x + Random.Range(-30, 30), NotifyContentRectTransform.anchoredPosition.y);
        }

        _canvasGroup = GetComponent<CanvasGroup>();
    }

    public void ShowHitNotify(string notify,HitIconType iconType,Canvas canvas,Vector3 hitPos,Camera Eye,bool localAnimation = true)
    {
        // Null or empty text leaves the label as it is, so only the icon changes.
        if(notify != null && notify.Length > 0)
        {
            RingHitText.gameObject.SetActive(true);
            RingHitText.text = notify;
        }
        
        switch (iconType)
        {
            case HitIconType.kHitIconGold:
                {
                    NotifyGoldIcon.SetActive(true);
                    break;
                }
            case HitIconType.kHitIconDiamond:
                {
                    NotifyDiamonIcon.SetActive(true);
                    break;
                }
            default:
                break;
        }
        // Only the animated path destroys the object, when the rise tween completes; the fade runs
        // over the same duration.
        if (localAnimation)
        {
            NotifyContent.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f);

            _tween = Content.transform.DOLocalMoveY(Content.transform.localPosition.y + AnimationYOffset, AnimationDuring).SetEase(EaseCurve);
            _tween.onComplete = () => {
                Destroy(this.gameObject);
            };

            _canvasGroup.DOFade(0, AnimationDuring).SetEase(FadeEaseCurve);
            
        }

        _tracingPos = hitPos;
        _canvas = canvas;
        _eye = Eye;
    }

    private void OnDestroy()
    {
        Content.transform.DOKill();
    }

    void Update()
    {
        // Skipped until ShowHitNotify stores a camera.
        if(_eye)
        {
            Vector2 pos = _eye.WorldToScreenPoint(_tracingPos);

            Vector2 size2D = _canvas.GetComponent<RectTransform>().sizeDelta;

            // The screen position becomes an offset from screen centre, scaled by canvas size over
            // screen size. For example, x 810 on a 1080-wide screen with a 720-wide canvas gives
            // (810 - 540) / 1080 * 720 = 180.
            pos.x = pos.x - Screen.width / 2;
            pos.y = pos.y - Screen.height / 2;
            pos.x = pos.x / Screen.width * size2D.x;
            pos.y = pos.y / Screen.height * size2D.y;
            _rectTransform.anchoredPosition = pos;

        }
        
    }
}
