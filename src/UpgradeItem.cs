using System;

/// <summary>
/// One upgrade from Config/stick_upgrade.json: the Level-th upgrade of its type, bought for
/// UnlockCoins once the player has reached UnlockProgress; Stage is the stage an item belongs to.
/// </summary>
[Serializable]
public class UpgradeItem
{
    public StickUpgradeType UpgradeType;
    public int Level;
    public int Stage;
    public int UnlockProgress;
    public float UnlockCoins;
    public float Hearts;
}
