/// <summary>
/// Each summary records an alternate name for its field. Capacity is stored as a float, not a whole
/// count.
/// </summary>
public struct GunInfomation
{
    /// <summary>
    /// ID
    /// </summary>
    public int ID;
    /// <summary>
    /// PrefabeName
    /// </summary>
    public string PrefabeName;
    /// <summary>
    /// desc
    /// </summary>
    public string Desc;
    /// <summary>
    /// DPS
    /// </summary>
    public float DPS;
    /// <summary>
    /// magazineSize
    /// </summary>
    public float Capacity;
    /// <summary>
    /// kBackTime
    /// </summary>
    public float Recoil;
    /// <summary>
    /// resetTime
    /// </summary>
    public float ReloadTime;
    /// <summary>
    /// attackRaycastDamage
    /// </summary>
    public float SingleRayDamage;
    /// <summary>
    /// createBallSpeed
    /// </summary>
    public float ShootSpeed;

    public float ProgressBarLength;

    /// <summary>
    /// GunFamous is an int, unlike the float stats above it.
    /// </summary>
    public int GunFamous;
}
