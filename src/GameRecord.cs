/*
 * Chapter data is parsed from JSON on first use and cached, while progress, stars, coins and ink
 * are read from PlayerPrefs on each access, so they reflect the last write. Levels are numbered
 * consecutively across chapters and map to real level ids through each chapter's levels array.
 * Spending coins stores and saves the new balance, then notifies listeners.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Chapters and levels from Config/levels.json, and the player's progress, stars, coins and ink
/// kept in PlayerPrefs.
/// </summary>
public static class GameRecord
{
    /// <summary>
    /// Field names must match the JSON keys, since JsonUtility maps fields by name.
    /// </summary>
    [Serializable]
    private class LevelsData
    {
        public ChapterInfo[] chapters;
    }

    private static ChapterInfo[] chapters;

    public static ChapterInfo[] Chapters
    {
        get
        {
            if (chapters == null)
            {
                var asset = Resources.Load<TextAsset>("Config/levels");
                chapters = JsonUtility.FromJson<LevelsData>(asset.text).chapters;
            }
            return chapters;
        }
    }

    public static class StarInfo
    {
        public static int GetLevelStar(int level)
        {
            return PlayerPrefs.GetInt("level_star_" + level, 0);
        }
    }

    public static int MaxPassedLevel { get { return PlayerPrefs.GetInt("max_passed_level", 0); } }

    /// <summary>
    /// One past the highest passed level, e.g. 7 passed gives 8; with nothing saved it is 1.
    /// </summary>
    public static int MaxAvailableLevel { get { return MaxPassedLevel + 1; } }

    /// <summary>
    /// Falls back to MaxAvailableLevel when no current level has been stored.
    /// </summary>
    public static int CurrentLevel { get { return PlayerPrefs.GetInt("current_level", MaxAvailableLevel); } }

    public static float CoinsVolume { get { return PlayerPrefs.GetFloat("coins", 0); } }

    public static int InkVolume { get { return PlayerPrefs.GetInt("ink", 0); } }

    public static ChapterInfo GetChapterByLevel(int level)
    {
        // A chapter covers startLevel up to startLevel + LevelCount - 1, e.g. startLevel 5 with 3
        // levels covers 5, 6 and 7; null when no chapter covers the level.
        return Chapters.FirstOrDefault(c => level >= c.startLevel && level < c.startLevel + c.LevelCount);
    }

    public static int GetDisplayLevel(int level)
    {
        return level;
    }

    public static int GetRealLevelId(int level)
    {
        var chapter = GetChapterByLevel(level);
        // In that chapter level 6 reads levels[1]; a level outside every chapter is returned
        // unchanged.
        return chapter == null ? level : chapter.levels[level - chapter.startLevel];
    }

    public static bool IsTutorialLevel(int level)
    {
        var chapter = GetChapterByLevel(level);
        return chapter != null && chapter.IsTutorial;
    }

    public static string GetLevelName(int level)
    {
        return "level_" + GetRealLevelId(level);
    }

    public static void CostCoins(float coins)
    {
        PlayerPrefs.SetFloat("coins", CoinsVolume - coins);
        PlayerPrefs.Save();
        // Listeners run after the new balance is stored, so CoinsVolume already returns it.
        Reg.OnCoinCountChanged.Invoke();
    }
}
