/// <summary>
/// Target kinds are numbered from one, so a zero default matches no named member.
/// </summary>
public enum TargetObjectType
{
    RingTargetNormal = 1,
    RingTargetEmpty = 2,
    RingTargetDiamond = 3,
    ObjectBox = 4,
    NewRingTargetNormal = 5,
}
