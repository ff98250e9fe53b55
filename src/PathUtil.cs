/*
 * Builds file paths by appending a file name straight onto a base directory string, with no
 * separator inserted.
 */
using UnityEngine;
public class PathUtil
{
    public static string GetPath(string fileName)
    {
        return $"{PlatformUtils.GetCachedPath()}{fileName}";
    }
	
	public static string GetUnityPersistentDataPath(string fileName)
    {
        return $"{Application.persistentDataPath}{fileName}";
    }
}
