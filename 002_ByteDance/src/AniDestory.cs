/*
 * Offers a public method that destroys this component's whole GameObject.
 */
using UnityEngine;

public class AniDestory : MonoBehaviour
{
    public void DestorySelf() {
        Destroy(this.gameObject);
    }
}
