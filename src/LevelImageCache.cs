/*
 * A lazily created, process-wide map from file or resource path to loaded texture, shared by the
 * chapter and level cells. Caching a path again replaces its entry, and no entry is removed here.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelImageCache
{
	private static LevelImageCache instance;
	public static LevelImageCache Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new LevelImageCache();
			}
			return instance;
		}
	}

	private Dictionary<string, Texture2D> textures;

	private LevelImageCache()
    {
		textures = new Dictionary<string, Texture2D>();
	}

	public void CacheImage(string path, Texture2D texture)
	{
		// Null or empty paths are skipped. A stored null texture reads back the same as a miss.
		if (string.IsNullOrEmpty(path))
		{
			return;
		}
		textures[path] = texture;
	}

	public Texture2D GetCachedImage(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return null;
		}
		if (textures.ContainsKey(path))
		{
			return textures[path];
		}
		return null;
	}
}
