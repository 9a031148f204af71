/*
 * On Start, shakes the Z rotation by up to 5 degrees, fading out over 1000 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class ShakeEffect : MonoBehaviour
{
    void Start()
    {
        gameObject.transform.DOShakeRotation(1000, new Vector3(0, 0, 5), 2, 90, true);
    }
}
