/*
 * Destroys the whole panel object when its close button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class AboutPanelController : MonoBehaviour {
	public Button CloseBtn;

	// Use this for initialization
	void Start () {
        CloseBtn.onClick.AddListener(() => { Destroy(gameObject); });
	}
}
