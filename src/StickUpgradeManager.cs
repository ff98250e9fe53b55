/*
 * The config is parsed once, when the lazily created singleton is first used, and upgrades are
 * filtered into two tracks in config order. For each type, PlayerPrefs stores the Level of the
 * last bought upgrade, and an upgrade counts as bought when its Level is at most that value.
 * Current items, counts, progress, the stage level and hearts per tap are all derived from that
 * test on each call, so only the config is cached. Buying stores the new Level and saves at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Stage upgrades from Config/stick_upgrade.json. The stickman track holds the Stickman and Dancer
/// upgrades, the item track all others. How many upgrades of each type were bought, and the chosen
/// stickman, are kept in PlayerPrefs.
/// </summary>
public class StickUpgradeManager
{
    /// <summary>
    /// Field names must match the JSON keys, since JsonUtility maps fields by name.
    /// </summary>
    [Serializable]
    private class StickUpgradeData
    {
        public StageLevelInfo[] stages;
        public UpgradeItem[] upgrades;
        public StickUpgradeItem[] stickmen;
    }

    private static StickUpgradeManager instance;
    public static StickUpgradeManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new StickUpgradeManager();
            }
            return instance;
        }
    }

    private StickUpgradeData data;

    private StickUpgradeManager()
    {
        data = JsonUtility.FromJson<StickUpgradeData>(Resources.Load<TextAsset>("Config/stick_upgrade").text);
    }

    public StickUpgradeItem[] Stickmen { get { return data.stickmen; } }

    public static string GetUpgradeItemName(StickUpgradeType type)
    {
        return type.ToString();
    }

    public static string GetUpgradeEventName(StickUpgradeType type)
    {
        // Lowercases the type name, e.g. Light gives stage_upgrade_light.
        return "stage_upgrade_" + type.ToString().ToLower();
    }

    private static bool IsStickmanType(StickUpgradeType type)
    {
        return type == StickUpgradeType.Stickman || type == StickUpgradeType.Dancer;
    }

    private IEnumerable<UpgradeItem> Track(bool stickman)
    {
        // Keeps config order, which decides which upgrade counts as the next one.
        return data.upgrades.Where(u => IsStickmanType(u.UpgradeType) == stickman);
    }

    private bool IsBought(UpgradeItem item)
    {
        // E.g. with upgrade_Light stored as 2, Light upgrades of Level 1 and 2 are bought and
        // Level 3 is not.
        return item.Level <= GetItemUpgradeLevel(item.UpgradeType);
    }

    public int GetItemUpgradeLevel(StickUpgradeType type)
    {
        return PlayerPrefs.GetInt("upgrade_" + type, 0);
    }

    public int GetTotalStickmanUpgradeLevel()
    {
        return Track(true).Count(IsBought);
    }

    public int GetTotalItemUpgradeLevel()
    {
        return Track(false).Count(IsBought);
    }

    public UpgradeItem GetCurrentStickmanUpgradeItem()
    {
        // The first unbought stickman-track upgrade in config order, or null once every one is
        // bought.
        return Track(true).FirstOrDefault(u => !IsBought(u));
    }

    public UpgradeItem GetCurrentUpgradeItem()
    {
        return Track(false).FirstOrDefault(u => !IsBought(u));
    }

    public bool UpgradeItem(StickUpgradeType type)
    {
        // Takes the first unbought upgrade of this type in config order and stores its Level;
        // returns false when none is left. Only the stored level changes here: coins and
        // UnlockProgress are not touched.
        var next = data.upgrades.FirstOrDefault(u => u.UpgradeType == type && !IsBought(u));
        if (next == null)
        {
            return false;
        }
        PlayerPrefs.SetInt("upgrade_" + type, next.Level);
        PlayerPrefs.Save();
        return true;
    }

    public int GetStickUpgradeCount()
    {
        return GetUpgradeCount(true);
    }

    public int GetItemUpgradeCount()
    {
        return GetUpgradeCount(false);
    }

    /// <summary>
    /// How many of the next upgrades the coins buy in a row; a locked upgrade ends the row.
    /// </summary>
    private int GetUpgradeCount(bool stickman)
    {
        var coins = GameRecord.CoinsVolume;
        var level = GameRecord.GetDisplayLevel(GameRecord.MaxPassedLevel);
        int count = 0;
        // Walks the unbought upgrades in config order with a running coin balance. E.g. 250 coins
        // and costs of 100, 100, 100 give 2, because only 50 is left for the third. An upgrade
        // whose UnlockProgress is above the highest passed level also stops the walk.
        foreach (var item in Track(stickman).Where(u => !IsBought(u)))
        {
            if (item.UnlockProgress > level || item.UnlockCoins > coins)
            {
                break;
            }
            coins -= item.UnlockCoins;
            count++;
        }
        return count;
    }

    public float GetStickmanUpgradeProgress()
    {
        // The bought share of the whole stickman track; an empty track gives NaN from 0/0.
        return (float)GetTotalStickmanUpgradeLevel() / Track(true).Count();
    }

    public float GetItemUpgradeProgress()
    {
        var stageLevel = GetStageLevel();
        // Only the current stage's items count, e.g. 1 of 4 bought gives 0.25; a stage with no
        // items gives NaN.
        var items = Track(false).Where(u => u.Stage == stageLevel).ToList();
        return (float)items.Count(IsBought) / items.Count;
    }

    /// <summary>
    /// Starts at 1 and rises past each stage whose items are all bought, up to the last stage.
    /// </summary>
    public int GetStageLevel()
    {
        int level = 1;
        // A stage with no items passes, since All is true on an empty set. E.g. with 3 stages,
        // stage 1 fully bought and stage 2 not, the result is 2. It never exceeds the stage count
        // and is 1 when there are no stages.
        while (level < data.stages.Length && Track(false).Where(u => u.Stage == level).All(IsBought))
        {
            level++;
        }
        return level;
    }

    public StageLevelInfo[] GetStageLevels()
    {
        return data.stages;
    }

    public StageLevelInfo GetStageLevelInfo(int level)
    {
        // Stage levels are 1-based, so level 1 reads stages[0].
        return data.stages[level - 1];
    }

    public float GetHeartCountPerTap()
    {
        // Sums Hearts over the bought upgrades of both tracks.
        return data.upgrades.Where(IsBought).Sum(u => u.Hearts);
    }

    public Sprite GetStickmanSprite(StickUpgradeItem item)
    {
        // Sprites are looked up by the outfit's level, not by its id.
        return Resources.Load<Sprite>("Stickmen/" + item.level);
    }

    public Sprite GetStickmanShade(StickUpgradeItem item)
    {
        return Resources.Load<Sprite>("Stickmen/" + item.level + "_shade");
    }

    public int GetCurrentStickmanLevel()
    {
        // Returns 1 when no stickman has been chosen yet.
        return PlayerPrefs.GetInt("stickman_level", 1);
    }

    public void SelectStickmanWithId(int id)
    {
        // First throws when no outfit has this id.
        SelectStickmanWithLevel(data.stickmen.First(s => s.id == id).level);
    }

    public void SelectStickmanWithLevel(int level)
    {
        PlayerPrefs.SetInt("stickman_level", level);
        PlayerPrefs.Save();
    }
}
