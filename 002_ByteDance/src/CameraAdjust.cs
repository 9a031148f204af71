/*
 * Rescales the camera's field of view once at start, so that screen height measured in
 * design-width units matches the design height.
 */
using UnityEngine;

public class CameraAdjust : MonoBehaviour
{
    public int ManualWidth = 750;
    public int ManualHeight = 1334;

    void Start()
    {
        int scaledHeight = Mathf.RoundToInt((System.Convert.ToSingle(this.ManualWidth) / (float)Screen.width) * (float)Screen.height);
        Camera cam = base.GetComponent<Camera>();
        // For example, a 1080x2340 screen gives 750/1080*2340 = 1625, so a field of view of 60
        // becomes 60*1625/1334, about 73.1.
        float fovScale = System.Convert.ToSingle(((float)scaledHeight) / ((float)this.ManualHeight));
        cam.fieldOfView *= fovScale;
    }
}
