/*
 * Shows an earned gold or diamond amount with the matching icon. When either close button is
 * pressed, it runs the caller's completion callback, destroys the dialog and, if requested, plays
 * the scene's collect effect for that currency. SetEarnInfomation must be called first: it fills
 * the text and stores the type, callback and effect flag that the close handler later reads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EarnDialogController : MonoBehaviour
{
    public Text EarnText;
    public GameObject GoldIcon;
    public GameObject DiamonIcon;
    public Button ExitButton;
    private Action _completeCallback;
    private EarnType _type;
    public Button AllCloseButton;
    private bool _showEffect;

    // Start is called before the first frame update
    void Start()
    {
        ExitButton.onClick.AddListener(_closeDialog);
        AllCloseButton.onClick.AddListener(_closeDialog);
    }

    public void SetEarnInfomation(double value, EarnType type, Action complete,bool showEffect = true)
    {
        _type = type;
        _showEffect = showEffect;
        // Only one icon is active at a time, and EarnType has just the two values GOLD and
        // DIAMOND.
        if (type == EarnType.GOLD)
        {
            GoldIcon.SetActive(true);
            DiamonIcon.SetActive(false);
        } else if (type == EarnType.DIAMOND)
        {
            GoldIcon.SetActive(false);
            DiamonIcon.SetActive(true);
        }
        EarnText.text = EarningsManager.Instance.NumberFormat(value);
        _completeCallback = complete;
    }
    
    private void _closeDialog()
    {
        if (_completeCallback != null)
        {
            _completeCallback();
        }
        Destroy(gameObject);
        // Unity defers Destroy to the end of the frame, so the effect calls below still run. They
        // are skipped when Game2dController has no instance.
        if (_showEffect && _type == EarnType.GOLD && Game2dController.Instance != null)
        {
            Game2dController.Instance.ShowCollectGoldEffect();
        }
        if (_showEffect && _type == EarnType.DIAMOND && Game2dController.Instance != null)
        {
            Game2dController.Instance.ShowCollectDiamondEffect();
        }
    }

    public enum EarnType
    {
        GOLD=0,DIAMOND=1
    }
}
