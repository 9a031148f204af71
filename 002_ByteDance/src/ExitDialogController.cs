/*
 * Quit confirmation: Cancel destroys the dialog and Exit calls Main.ForceQuitApplication.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitDialogController : MonoBehaviour
{
    public Button CanleButton;
    public Button ExitButton;


    void Start()
    {
        CanleButton.onClick.AddListener(_closeDialog);
        ExitButton.onClick.AddListener(_exit);
    }

    private void _closeDialog() {
        Destroy(gameObject);
    }

    private void _exit() {
        Main.ForceQuitApplication();
    }
}
