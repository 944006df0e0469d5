/// <summary>
/// Booster kinds; the value is sent as intParam of "UseBuster" and "BusterUsed".
/// </summary>
public enum BusterType
{
    ShuffleBooster = 0,
    BombBooster
}
