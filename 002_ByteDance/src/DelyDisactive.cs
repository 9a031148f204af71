using UnityEngine;

public class DelyDisactive : MonoBehaviour
{
    public float Dely = 2.0f;

    // Start is called before the first frame update
    void Start()
    {
        // Scheduled only in Start, so after Reset reactivates the object it stays active.
        Invoke("_disactive", Dely);
    }

    void _disactive()
    {
        this.gameObject.SetActive(false);
    }

    public void Reset()
    {
        this.gameObject.SetActive(true);
    }
}
