/*
 * Breaks apart the required FractureGeometry on the frame the configured Key is first pressed.
 */
using UnityEngine;
using SolsaNor;

[RequireComponent(typeof(FractureGeometry))]
public class FractureOnInput : MonoBehaviour
{
    public KeyCode Key;
    
    void Update ()
    {
        if (Input.GetKeyDown(Key))
        {
            GetComponent<FractureGeometry>().Fracture();
        }
    }
}
