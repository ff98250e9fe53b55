/*
 * A per-level cell value whose star, passed and locked states are read live from GameRecord and
 * PlayerPrefs on every access.
 */
using UnityEngine;

public struct LevelCellInfo
{
	// 关卡关数
	public int Level { get; set; }

	public int Star
	{
		get
		{
			return GameRecord.StarInfo.GetLevelStar(this.Level);
		}
	}

	public bool IsPassed
	{
		get
		{
			return Level <= GameRecord.MaxPassedLevel;
		}
	}

	public bool IsLocked
	{
		get
		{
			Debug.Log("+++ level:::" + Level + "\n Bool Prefs:" + (PlayerPrefs.GetInt("Level" + Level, 0) == 0));
			// Locked only when there is no "Level{n}" flag (default 0) and the level is above
			// MaxAvailableLevel.
			return PlayerPrefs.GetInt("Level" + Level, 0) == 0 && Level > GameRecord.MaxAvailableLevel;
		}
	}
}
