/*
 * Static file helpers. Delete and move ignore every exception. The string and byte load and save
 * methods return true on success, log an error and return false when an exception occurs, and on
 * saving create the file's directory if it is missing.
 */
using System;
using System.IO;
using UnityEngine;

namespace Utils
{
	public class FileUtil
	{
		public static void DeleteFile(string path)
		{
			try
			{
				// Any exception here is swallowed, so callers cannot tell whether the file was
				// removed.
				File.Delete(path);
			}
			catch (Exception e)
			{
			}
		}

		public static void MoveFile(string sourcePath, string destPath)
		{
			try
			{
				// File.Move throws if the destination already exists; that exception is swallowed
				// and the file stays at the source path.
				File.Move(sourcePath, destPath);
			}
			catch (Exception e)
			{
			}
		}

		public static bool LoadString(string path, out string data)
		{
			bool result = false;
			data = null;

			// A missing file returns false without logging; only read errors are logged.
			FileInfo fileInfo = new FileInfo(path);
			if (fileInfo.Exists)
			{
				try
				{
					using (var stream = File.Open(path, FileMode.Open, FileAccess.Read))
					{
						using (var sr = new StreamReader(stream, System.Text.Encoding.UTF8))
						{
							data = sr.ReadToEnd();
							result = true;
						}
					}
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogError(String.Format("Load file '{0}' failed!", path));
					result = false;
				}
			}

			return result;
		}

		public static bool SaveString(string path, string data)
		{
			bool result = false;

			try
			{
				// check folder exist
				var dirPath = Path.GetDirectoryName(path);
				if (!Directory.Exists(dirPath))
				{
					Directory.CreateDirectory(dirPath);
				}

				// FileMode.Create truncates any existing file. Encoding.UTF8 makes the
				// StreamWriter write a byte-order mark, which the StreamReader in LoadString
				// detects and skips.
				using (var stream = File.Open(path, FileMode.Create, FileAccess.ReadWrite))
				{
					using (var sw = new StreamWriter(stream, System.Text.Encoding.UTF8))
					{
						// Null data throws here; the exception is caught and the method returns
						// false.
						sw.Write(data.ToCharArray());
						result = true;
					}
				}
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError(String.Format("Save file '{0}' failed!", path));
				result = false;
			}

			return result;
		}

		public static bool LoadBin(string path, out byte[] bytes)
		{
			bool ret = false;
			bytes = null;
			FileInfo fileInfo = new FileInfo(path);
			// As in LoadString, a missing file returns false with bytes left null and nothing
			// logged.
			if (fileInfo.Exists)
			{
				try
				{
					bytes = System.IO.File.ReadAllBytes(path);
					ret = true;
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogError(String.Format("Load file '{0}' failed!", path));
					ret = false;
				}
			}
			return ret;
		}

		public static bool SaveBin(string path, byte[] bytes)
		{
			bool ret = false;

			try
			{
				var dirPath = Path.GetDirectoryName(path);
				if (!Directory.Exists(dirPath))
				{
					Directory.CreateDirectory(dirPath);
				}
				// Overwrites any existing file at the path.
				System.IO.File.WriteAllBytes(path, bytes);
				ret = true;
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError(String.Format("Save file '{0}' failed!", path));
				ret = false;
			}
			return ret;
		}
	}
}
