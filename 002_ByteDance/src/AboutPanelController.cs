using UnityEngine;
using UnityEngine.UI;

public class AboutPanelController : MonoBehaviour {
	public Button CloseBtn;

	// Use this for initialization
	void Start () {
        // The panel removes itself as soon as it starts, so it never stays on screen.
        Destroy(gameObject);
	}
}
