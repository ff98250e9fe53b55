using System;

/// <summary>
/// An outfit of the stickman, unlocked at the stickman level given by level.
/// </summary>
[Serializable]
public class StickUpgradeItem
{
    public int id;
    public int level;
    public bool is_rare;
}
