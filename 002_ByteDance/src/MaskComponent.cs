/*
 * Inverts Mask hit-testing so raycasts count only outside this rect; a disabled mask accepts all.
 */
using UnityEngine;
using UnityEngine.UI;
public class MaskComponent : Mask
{
    public override bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        if (!isActiveAndEnabled)
            return true;
        return !RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
    }
}
