using System;
using System.Linq;

/// <summary>
/// A chapter from Config/levels.json; levels holds the real id of each of its levels in order.
/// </summary>
[Serializable]
public class ChapterInfo
{
    public int id;
    public string Name;
    public int startLevel;
    public bool IsTutorial;
    public int UnlockNextChapterStarNum;
    public int[] levels;

    public int LevelCount { get { return levels.Length; } }

    public int StartLevelId { get { return levels[0]; } }

    public int Star { get { return Enumerable.Range(startLevel, LevelCount).Sum(GameRecord.StarInfo.GetLevelStar); } }

    public bool IsLocked { get { return startLevel > GameRecord.MaxAvailableLevel; } }
}
