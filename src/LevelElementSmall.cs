/*
 * A compact level cell with the same button and screenshot rules as the larger cell, except that a
 * locked level hides its number and shows all stars empty. SetLevelListInfo must run first,
 * because clicks and the screenshot lookup read the stored info. Screenshots come from a
 * passed-level file for passed levels, then another screenshot file, then a bundled resource, with
 * the cache checked first each time.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;

public class LevelElementSmall : MonoBehaviour
{
	public Text levelText;
	public GameObject passedImage;
	public GameObject lockedImage;
	public RawImage screenshotImage;
	public Button gameCenter;
	public Image star1;
	public Image star2;
	public Image star3;
	public Image newLevel;
	public Sprite starFill;
	public Sprite starEmpty;
	private LevelCellInfo info;
	private System.Action<LevelCellInfo> clickCallback;

	void Start()
	{
		if (gameCenter != null)
		{
			this.gameCenter.onClick.AddListener(OnGameCenterClicked);
		}
	}

	void OnDestroy()
	{
		if (gameCenter != null)
		{
			this.gameCenter.onClick.RemoveListener(OnGameCenterClicked);
		}
	}

	public void SetLevelListInfo(LevelCellInfo levelCellInfo)
	{
		info = levelCellInfo;

		var chapterInfo = GameRecord.GetChapterByLevel(info.Level);

		var levelValue = GameRecord.GetDisplayLevel(levelCellInfo.Level);
		levelText.text = levelValue.ToString();

		if (passedImage != null)
		{
			passedImage.SetActive(false);
		}

		// Every read of IsLocked hits PlayerPrefs and logs. The lock image and the level number
		// are kept in opposite visibility.
		lockedImage.SetActive(info.IsLocked);
		levelText.gameObject.SetActive(!info.IsLocked);

		int star = info.Star;

		// The button shows for any passed level in challenge mode, or for a passed non-tutorial
		// level with all three stars.
		if ((SceneNavigator.mIsChallenge && info.IsPassed)
			|| (!GameRecord.IsTutorialLevel(info.Level) && info.IsPassed && star == 3))
		{
			if (gameCenter != null)
			{
				gameCenter.gameObject.SetActive(true);
			}
		}
		else
		{
			if (gameCenter != null)
			{
				gameCenter.gameObject.SetActive(false);
			}
		}

		// A locked level shows every star empty whatever its stored count. Otherwise 1 star fills
		// only star1.
		star1.sprite = star <= 0 || info.IsLocked? starEmpty : starFill;
		star2.sprite = star <= 1 || info.IsLocked? starEmpty : starFill;
		star3.sprite = star <= 2 || info.IsLocked? starEmpty : starFill;
		// This method only deactivates the stars. Outside challenge mode and tutorial chapters
		// they keep whatever active state they already had.
		if (SceneNavigator.mIsChallenge || chapterInfo.IsTutorial)
		{
			star1.gameObject.SetActive(false);
			star2.gameObject.SetActive(false);
			star3.gameObject.SetActive(false);
		}

		this.setScreenshotImg();
	}

	public void RegisterClickListener(System.Action<LevelCellInfo> callback)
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

	public void onGameCenterClick(int level)
	{

		PlatformUtils.ShowGameCenter(false, level, false, string.Empty, string.Empty, 0);
	}

	public void setScreenshotImg()
	{
		if (screenshotImage == null)
		{
			return;
		}
		int levelId = GameRecord.GetRealLevelId(info.Level);

		var path = Utils.ImageUtil.GetPassedScreenshotFilePath(true, levelId);
		var texture = LevelImageCache.Instance.GetCachedImage(path);
		// The passed-level screenshot is used only for passed levels. The cache was read first,
		// but it is used only while the file exists.
		if (info.IsPassed && File.Exists(path))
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

	private void OnGameCenterClicked()
	{
		this.onGameCenterClick(this.info.Level);
	}

	/// <summary>
	/// Ignores the incoming path and texture. It checks the cache, then the file at
	/// GetScreenshotFilePath, and loads and caches the file on a hit.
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
	/// Last fallback: "Screenshots/{levelId}" from the cache or from resources. Otherwise the image
	/// is hidden and its texture cleared.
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
