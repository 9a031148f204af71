using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The canvas over every scene: toasts, reward pop-ups and the loading overlay. It is in the start
/// scene and survives scene loads.
/// </summary>
public class GloablCanvasManager : MonoBehaviour
{
    public GameObject TipsPrefab;
    public GameObject EarnDialog;
    public GameObject LoadingImage;
    public float TipsTime = 2f;

    private static GloablCanvasManager _instance;
    public static GloablCanvasManager Instance => _instance;

    private void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ShowTips(string tips)
    {
        Debug.Log("[Tips] " + tips);
        var toast = Instantiate(TipsPrefab, transform);
        toast.GetComponentInChildren<Text>().text = tips;
        Destroy(toast, TipsTime);
    }

    public void RewardTips(double value, EarnDialogController.EarnType type, Action complete = null, bool showEffect = true)
    {
        Instantiate(EarnDialog, transform).GetComponent<EarnDialogController>().SetEarnInfomation(value, type, complete, showEffect);
    }

    /// <summary>
    /// The completed handler of the scene loads: the new scene is up, so the overlay goes.
    /// </summary>
    public void LoadCompleted(AsyncOperation operation)
    {
        LoadingImage.SetActive(false);
    }

    public void DismissLoadingImage(Action complete)
    {
        LoadingImage.SetActive(false);
        complete?.Invoke();
    }
}
