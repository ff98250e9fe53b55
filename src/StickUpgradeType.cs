/// <summary>
/// Upgrade kinds; Stickman and Dancer form the stickman track, the others the item track.
/// </summary>
public enum StickUpgradeType
{
    Stickman,
    Dancer,
    Light,
    Speaker,
    Floor
}
