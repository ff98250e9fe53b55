/*
 * Fills one chapter cell of a list from a ChapterInfo: its name, level range, lock state, star
 * progress, the star count needed to unlock it, and a screenshot. SetChapterListInfo stores the
 * info, and it must run before OnButtonClicked or setScreenshotImg, because both read it. The
 * screenshot comes from the first source that has it: a passed-level screenshot file, then another
 * screenshot file, then a bundled resource. LevelImageCache is checked before each of these.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ChapterElement : MonoBehaviour
{
	public Text chapterText;
	public Text levelInfoText;
	public GameObject passedImage;
	public GameObject lockedImage;
	public GameObject unlockInfo;
	public RawImage screenshotImage;
	public Text starNumToUnlock;
	public Text passedText;
	private ChapterInfo info;


	public void SetChapterListInfo(ChapterInfo chapterCellInfo)
	{
		info = chapterCellInfo;
		chapterText.text = chapterCellInfo.Name;

		// The first chapter shows no range. Otherwise both ends go through GetDisplayLevel, so
		// startLevel 11 with LevelCount 10 shows the display forms of 11 and 20.
		if (chapterCellInfo.startLevel == 1)
		{
			levelInfoText.gameObject.SetActive(false);
		}
		else
		{
			levelInfoText.gameObject.SetActive(true);
			levelInfoText.text = GameRecord.GetDisplayLevel(chapterCellInfo.startLevel) + "-" +
				GameRecord.GetDisplayLevel(chapterCellInfo.startLevel + chapterCellInfo.LevelCount -1);
		}

		passedImage.SetActive(false);

		//第一章不锁 配置静态
		if (info.id == 1)
		{
			lockedImage.SetActive(false);
			unlockInfo.SetActive(false);
		}
		else
		{
			// For chapters other than the first, the lock follows IsLocked. The PlayerPrefs check
			// below runs afterwards, so it can still hide the lock.
			lockedImage.SetActive(info.IsLocked);
			unlockInfo.SetActive(info.IsLocked);

			//检查是否是用星星解锁的
			if (PlayerPrefs.GetInt("Chapter" + info.id, 0) == 1)
			{
				lockedImage.SetActive(false);
				unlockInfo.SetActive(false);
			}
		}

		if (info.IsTutorial)
		{
			passedText.gameObject.SetActive(false);
		}
		else
		{
			passedText.gameObject.SetActive(true);
			// Each level counts three stars, so a ten-level chapter shows something like "7/30".
			passedText.text = string.Format("{0}/{1}", info.Star, info.LevelCount * 3);
		}

		// The level just before startLevel belongs to the previous chapter, and that chapter's
		// UnlockNextChapterStarNum is the cost shown here. When no chapter is found, as for
		// startLevel 1, the text is cleared.
		ChapterInfo lastChapter = GameRecord.GetChapterByLevel(info.startLevel - 1);
		if (lastChapter != null)
		{
			starNumToUnlock.text = string.Format("{0}", lastChapter.UnlockNextChapterStarNum);
		}
		else
		{
			starNumToUnlock.text = string.Empty;
		}

		setScreenshotImg();
	}

	private System.Action<ChapterInfo> clickCallback;
	/// <summary>
	/// Holds a single callback, so a later registration replaces the earlier one.
	/// </summary>
	public void RegisterClickListener(System.Action<ChapterInfo> callback)
	{
		this.clickCallback = callback;
	}

	public void OnButtonClicked()
	{
		if (clickCallback != null)
		{
			clickCallback(info);
		}
	}

	public void setScreenshotImg()
	{
		int levelId = info.StartLevelId;

		var path = Utils.ImageUtil.GetPassedScreenshotFilePath(true, levelId);
		// The cache is read before the file check, but a cached texture is used only while the
		// file still exists at that path.
		var texture = LevelImageCache.Instance.GetCachedImage(path);
		if (File.Exists(path))
		{
			screenshotImage.gameObject.SetActive(true);
			if (texture != null)
			{
				screenshotImage.texture = texture;
			}
			else
			{
				var t = Utils.ImageUtil.LoadImageFromFile(path);
				screenshotImage.texture = t;
				LevelImageCache.Instance.CacheImage(path, t);
			}
		}
		else
		{
			LoadAndShowFromAndroidPath(path, levelId, texture);
		}
	}

	/// <summary>
	/// Ignores the incoming path and texture. It repeats the cache-then-file lookup at
	/// GetScreenshotFilePath and loads and caches the file on a hit.
	/// </summary>
	private void LoadAndShowFromAndroidPath(string path, int levelId, Texture2D texture)
	{
		path = Utils.ImageUtil.GetScreenshotFilePath(true, levelId);
		texture = LevelImageCache.Instance.GetCachedImage(path);
		if (texture != null)
		{
			screenshotImage.gameObject.SetActive(true);
			screenshotImage.texture = texture;
			return;
		}
		if (File.Exists(path))
		{
			screenshotImage.gameObject.SetActive(true);
			var textureTmp = Utils.ImageUtil.LoadImageFromFile(path);
			screenshotImage.texture = textureTmp;
			LevelImageCache.Instance.CacheImage(path, textureTmp);
		}
		else
		{
			LoadAndShowFromResoures(path, levelId, texture);
		}
	}

	/// <summary>
	/// Last fallback: it looks up "Screenshots/{levelId}" in the cache, then through
	/// LoadTextureFromResoures. If neither has it, the image is hidden and its texture cleared so
	/// no earlier texture stays visible.
	/// </summary>
	private void LoadAndShowFromResoures(string path, int levelId, Texture2D texture)
	{
		path = "Screenshots/" + levelId;
		texture = LevelImageCache.Instance.GetCachedImage(path);
		if (texture != null)
		{
			screenshotImage.gameObject.SetActive(true);
			screenshotImage.texture = texture;
			return;
		}
		texture = Utils.ImageUtil.LoadTextureFromResoures(path);
		if (texture != null)
		{
			screenshotImage.gameObject.SetActive(true);
			screenshotImage.texture = texture;
			LevelImageCache.Instance.CacheImage(path, texture);
		}
		else
		{
			screenshotImage.gameObject.SetActive(false);
			screenshotImage.texture = null;
		}
	}
}
