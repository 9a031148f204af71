/*
 * Renders one day slot of the sign-in list: SetGetStatus toggles the gray overlay for a taken day,
 * and SetHight marks the current claimable day.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignInItemCotroller : MonoBehaviour
{
    public Text DayText;
    public Text CountText;
    public GameObject GrayShow;
    public Sprite LightSp;
    public Sprite NomarlSp;
    public Image Bg;
    public GameObject Effect;

    public void SetGetStatus(bool isGet) {
        // Only the taken state restyles the text, sprite and effect. Passing false just hides the
        // overlay and leaves any highlight from SetHight in place.
        if (isGet) {
            DayText.color = new Color(1, 1, 1, 1);
            Bg.sprite = NomarlSp;
            Effect.SetActive(false);
            GrayShow.SetActive(true);
        } else {
            GrayShow.SetActive(false);
        }
    }

    public void SetHight() {
        Bg.sprite = LightSp;
        Effect.SetActive(true);
        DayText.color = new Color(255, 0, 0, 1);
    }
}
