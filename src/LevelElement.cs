/*
 * Fills one level cell from a LevelCellInfo: the display number, lock state, three star icons, an
 * optional leaderboard button and a screenshot. SetLevelListInfo stores the info that
 * OnButtonClicked and the button handler later pass on. The screenshot lookup follows the chapter
 * cell's order, except that the passed-level screenshot is used only for passed levels.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;

public class LevelElement : MonoBehaviour
{
	public Text levelText;
	public GameObject passedImage;
	public GameObject lockedImage;
	public RawImage screenshotImage;
	public Button gameCenter;
	public Image star1;
	public Image star2;
	public Image star3;
	public Sprite starFill;
	public Sprite starEmpty;
	private LevelCellInfo info;
	private System.Action<LevelCellInfo> clickCallback;

	/// <summary>
	/// gameCenter is optional. The listener added here is removed again in OnDestroy.
	/// </summary>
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
		levelText.text = (GameRecord.GetDisplayLevel(levelCellInfo.Level)).ToString();
		if (passedImage != null)
		{
			passedImage.SetActive(false);
		}

		lockedImage.SetActive(info.IsLocked);
		// For levels where Level+4 is a multiple of ten (for example 6, 16 and 26), a "Level{n}"
		// flag of 1 is saved and no lock is shown. That flag also makes IsLocked return false on
		// later reads.
		if((levelCellInfo.Level + 4) % 10 == 0)
		{
			Debug.Log("+++ Unlock the level :::" + levelCellInfo.Level);
			PlayerPrefs.SetInt("Level" + levelCellInfo.Level, 1);
			lockedImage.SetActive(false);
		}

		int star = info.Star;

		// The button shows for any passed level in challenge mode, or for a passed non-tutorial
		// level with all three stars.
		if ((SceneNavigator.mIsChallenge && info.IsPassed) ||
			(!GameRecord.IsTutorialLevel(info.Level) && info.IsPassed && star == 3))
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

		// Icons fill up to the star count: 2 stars fills star1 and star2 and leaves star3 empty,
		// and 0 leaves all three empty.
		star1.sprite = star <= 0 ? starEmpty : starFill;
		star2.sprite = star <= 1 ? starEmpty : starFill;
		star3.sprite = star <= 2 ? starEmpty : starFill;
		// chapterInfo is dereferenced here, so the level must belong to a chapter.
		if (SceneNavigator.mIsChallenge || chapterInfo.IsTutorial)
		{
			star1.gameObject.SetActive(false);
			star2.gameObject.SetActive(false);
			star3.gameObject.SetActive(false);
		}
		else
		{
			star1.gameObject.SetActive(true);
			star2.gameObject.SetActive(true);
			star3.gameObject.SetActive(true);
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
		// GetRealLevelId maps the list level to the id used in screenshot paths and resource
		// names.
		int levelId = GameRecord.GetRealLevelId(info.Level);

		var path = Utils.ImageUtil.GetPassedScreenshotFilePath(true, levelId);
		var texture = LevelImageCache.Instance.GetCachedImage(path);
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
	/// Last fallback: "Screenshots/{levelId}" from the cache or from resources. With no texture,
	/// the image is hidden and its texture cleared so an older one is not left showing.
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
