/// <summary>
/// Hit icon kinds with implicit values, so kHitIconNone is zero and the default.
/// </summary>
public enum HitIconType
{
    kHitIconNone,
    kHitIconGold,
    kHitIconDiamond
}
