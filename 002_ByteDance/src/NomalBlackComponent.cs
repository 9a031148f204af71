/*
 * While enabled, pushes the attached Button's click handler onto BlackManager, and pops
 * BlackManager when disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class NomalBlackComponent : MonoBehaviour
{
    private Button _button;

    private void Awake()
    {
        _button = GetComponent<Button>();
    }

    /// <summary>
    /// Relies on Awake having already cached _button.
    /// </summary>
    private void OnEnable() => BlackManager.Instance.Push(_button.onClick.Invoke);

    private void _closeDialog()
    {
        AudioManager.Instance.PlayEffect(AudioName.click, 1f);
        Destroy(gameObject);
    }

    private void OnDisable() => BlackManager.Instance.Pop();
}
