using UnityEngine;
// SKELETON (issue 5): members from the callers; behaviour still to be written.
public class ShowGunController : MonoBehaviour
{
    public void InitGun() { }
    public void CleanGun() { }
    public void ChangeBg(bool show) { }
    public void ShowOtherGun(int level, string relation = null) { }
    public void HideOtherGun() { }
}
