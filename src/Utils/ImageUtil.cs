/*
 * Builds paths for screenshots, cached images and the exported video under Reg's directories. It
 * loads textures from disk or from Resources, resizes textures on the CPU with bilinear sampling,
 * and picks a button sprite.
 */
using System;
using System.IO;
using UnityEngine;

namespace Utils
{
	public class ImageUtil
	{
		public static string GetPassedScreenshotFileName(bool isWin, int level)
		{
			// For example, level 3 with isWin true gives "level3_sucess.png", spelling included.
			return string.Format("level{0}_{1}.png", level, isWin ? "sucess" : "failure");
		}

		public static string GetScreenshotFileName(int level)
		{
			return string.Format("{0}.png", level);
		}

		public static string GetPassedScreenshotFilePath(bool isWin, int level)
		{
			return Path.Combine(Reg.passedImgSavedPath, GetPassedScreenshotFileName(isWin, level));
		}
		/// <summary>
		/// isWin is not used; the name is only the level id, so 7 gives "7.png".
		/// </summary>
		public static string GetScreenshotFilePath(bool isWin, int realLevelId)
		{
			return Path.Combine(Reg.imgSavedPath, GetScreenshotFileName(realLevelId));
		}

		public static string GetImageCachePath(string url)
		{
			return Path.Combine(Reg.imgCachePath, url + ".jpg");
		}

		public static string GetVideoFilePath()
		{
			return Path.Combine(Reg.videoSavedPath, PlatformUtils.GetAppName() + ".mp4");
		}

		/// <summary>
		/// Load image from local file.
		/// </summary>
		public static Texture2D LoadImageFromFile(string filePath)
		{
			// A missing file or any read or decode exception returns null.
			Texture2D tex = null;
			try
			{
				if (File.Exists(filePath))
				{
					var bytes = File.ReadAllBytes(filePath);
					// The 2x2 size is only a starting size; LoadImage resizes the texture to the
					// decoded image.
					tex = new Texture2D(2, 2);
					tex.LoadImage(bytes);
				}
			}
			catch (Exception)
			{
				tex = null;
			}

			return tex;
		}

		public static Texture2D LoadTextureFromResoures(string resPath)
		{
			return Resources.Load<Texture2D>(resPath);
		}

		public static Texture2D Resize(Texture2D source, int destWidth, int destHeight)
		{
			Texture2D resizedTexture = new Texture2D(destWidth, destHeight, source.format, true);
			Color[] newTexPixels = resizedTexture.GetPixels();
			// Both factors simplify to 1/destWidth and 1/destHeight, so pixel i samples column i %
			// destWidth and row i / destWidth as UVs. For example, a destWidth of 4 samples u at
			// 0, 0.25, 0.5 and 0.75. The source must be CPU-readable for GetPixelBilinear.
			float xFactor = 1.0f / source.width * ((float)source.width / destWidth);
			float yFactor = 1.0f / source.height * ((float)source.height / destHeight);
			for (var i = 0; i < newTexPixels.Length; i++)
			{
				newTexPixels[i] = source.GetPixelBilinear(xFactor * (i % destWidth), yFactor * Mathf.Floor(i / destWidth));
			}
			resizedTexture.SetPixels(newTexPixels, 0);
			resizedTexture.Apply();

			return resizedTexture;
		}

		public static Sprite GetButtonImage(ButtonImageType type)
		{
			string path = "Images/btn_disable";
			switch (type)
			{
				case ButtonImageType.ORANGE:
					path = "Images/btn_orange";
					break;
				// Any type other than ORANGE falls through to the disabled button sprite.
				default:
				case ButtonImageType.GRAY:
					path = "Images/btn_disable";
					break;
			}
			return Resources.Load<Sprite>(path);
		}
	}
}
