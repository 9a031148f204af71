using System;
// SKELETON (issue 5): members from the callers; behaviour still to be written.
public class SkinManager
{
    private static SkinManager _instance;
    public static SkinManager Instance => _instance ?? (_instance = new SkinManager());
    public event Action<int> SkinUpdate;
    public int GetEquipSkinID(int level) => -1;
    public string GetEquipSkinPrefabName(int level) => "";
    public string GetSkinPrefabName(int level, int skinId) => "";
    public string GetShowName(int level) => "";
    public bool EquipSkin(int level, int skinId) => false;
    public void AddSkin(int level, int skinId) { }
}
