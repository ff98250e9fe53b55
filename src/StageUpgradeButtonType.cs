/// <summary>
/// Chooses which upgrade track a stage upgrade button shows.
/// </summary>
public enum StageUpgradeButtonType
{
    ItemUpgrade,
    StickmanUpgrade
}
