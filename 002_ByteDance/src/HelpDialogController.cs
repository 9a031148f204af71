/*
 * Help dialog whose only behaviour is destroying itself when the close button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpDialogController : MonoBehaviour
{
    public Button CloseButton;

    void Start() {
        CloseButton.onClick.AddListener(() => {
            Destroy(gameObject);
        });
    }

}
