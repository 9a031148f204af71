using UnityEngine;

/// <summary>
/// The point, tagged "GunPoint", where the 3D model of the shown gun stands (the show area and the
/// dialogs see it through a camera). It holds the shown gun (storage.showGunData, in its equipped
/// skin) and, for a dialog's preview, one other gun that stands in for it until hidden. Models are
/// the "WeaponShow/" resources, with Mauser when a name has none.
/// </summary>
public class ShowGunController : MonoBehaviour
{
    /// <summary>
    /// The backdrop behind the model.
    /// </summary>
    public GameObject Bg;

    private GameObject _gun;
    private GameObject _otherGun;

    /// <summary>
    /// Shows the shown gun, which is also the gun the levels and the ranges are played with.
    /// </summary>
    public void InitGun()
    {
        InfoManager.Instance.RestGunInfo();
        CleanGun();
        _gun = _loadGun(SkinManager.Instance.GetEquipSkinPrefabName(StorageManager.Instance.storage.showGunData.level));
        if (_otherGun)
        {
            _gun.SetActive(false);
        }
    }

    public void CleanGun()
    {
        if (_gun)
        {
            Destroy(_gun);
        }
    }

    public void ChangeBg(bool show)
    {
        Bg.SetActive(show);
    }

    /// <summary>
    /// Shows the level's gun in place of the shown one: in the given model (a skin's Relation), or
    /// else in the level's equipped skin.
    /// </summary>
    public void ShowOtherGun(int level, string relation = null)
    {
        if (_otherGun)
        {
            Destroy(_otherGun);
        }
        _otherGun = _loadGun(relation ?? SkinManager.Instance.GetEquipSkinPrefabName(level));
        if (_gun)
        {
            _gun.SetActive(false);
        }
    }

    public void HideOtherGun()
    {
        if (_otherGun)
        {
            Destroy(_otherGun);
            _otherGun = null;
        }
        if (_gun)
        {
            _gun.SetActive(true);
        }
    }

    private GameObject _loadGun(string prefabName)
    {
        GameObject prefab = ResourceManager.Instance.LoadResource("WeaponShow/" + prefabName);
        prefab = prefab ? prefab : ResourceManager.Instance.LoadResource("WeaponShow/Mauser");
        return Instantiate(prefab, transform);
    }
}
