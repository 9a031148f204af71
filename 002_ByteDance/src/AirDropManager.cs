using System;
// SKELETON (issue 5): members from the callers; behaviour still to be written.
public class AirDropManager
{
    private static AirDropManager _instance;
    public static AirDropManager Instance => _instance ?? (_instance = new AirDropManager());
    public event Action AirDrop;
    public int boxCount => 0;
    public int gunCount => 0;
    public int GetGunLevel() => 1;
    public void InitData() { }
    public void UpdateAirDropBox() { }
    public void GetAirDropBox() { }
    public void OpenAirDropBox() { }
}
