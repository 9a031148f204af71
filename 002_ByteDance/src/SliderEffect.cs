/*
 * Replays each new maximum slider value as an animated fill from zero over 0.6 seconds. Disabling
 * resets both the value and the stored maximum.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class SliderEffect : MonoBehaviour
{
    private Slider _slider;

    private float maxSlider;

    private void Awake()
    {
        _slider = GetComponent<Slider>();
        _slider.onValueChanged.AddListener(onChangeValue);
    }

    void onChangeValue(float value)
    {
        if (value > maxSlider)
        {
            maxSlider = value;
            // Resetting to 0 and the tween's own updates raise onValueChanged again, but those
            // values never exceed maxSlider, so they do not restart the animation.
            _slider.value = 0;
            _slider.DOValue(maxSlider, .6f);
        }
        
    }

    void OnDisable()
    {
        _slider.value = 0;
        maxSlider = 0;
    }
}
