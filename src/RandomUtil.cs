using System;
using System.Collections.Generic;
using System.Linq;

using Random = UnityEngine.Random;
using UnityEngine;

public static class RandomUtil
{
	static System.Random random = new System.Random();

	/// <summary>
	/// Returns true or false randomly with possibility
	/// </summary>
	/// <param name="value">
	/// A <see cref="System.Single"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public static bool GetBool(float value = 0.5f)
	{
		return random.GetBool(value);
	}

	/// <summary>
	/// Returns true or false randomly with possibility
	/// </summary>
	/// <param name="value">
	/// A <see cref="System.Single"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public static bool GetBool(this System.Random random, float value = 0.5f)
	{
		// NextDouble lies in [0, 1), so a value of 0 or less never returns true and 1 or more
		// always does.
		var rndValue = random.NextDouble();
		return (rndValue < value);
	}

	/// <summary>
	///Generate a <c>random</c> number exclude specified index in whole collection
	/// </summary>
	/// <param name="source"></param>
	/// <param name="excludeIndex">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// </returns>
	public static int GenerateRandom<T>(this ICollection<T> source, int excludeIndex)
	{
		// Returns an index, not an item, and ignores an out-of-range excludeIndex. Throws when no
		// index remains, as with an empty collection or one item with excludeIndex 0.
		int maxValue = source.Count;
		List<int> indexs = new List<int>(Enumerable.Range(0, maxValue));
		if (excludeIndex >= 0 && excludeIndex < maxValue)
		{
			indexs.RemoveAt(excludeIndex);
		}

		int index = Random.Range(0, indexs.Count);
		return indexs[index];
	}

	/// <summary>
	/// Writes each value to a distinct random slot not listed in excludes, ignoring out-of-range or
	/// repeated excludes. More values than free slots throws after the earlier writes are already
	/// made.
	/// </summary>
	public static void PutValues<T>(this List<T> source, int[] excludes, params T[] values)
	{
		int maxValue = source.Count;
		List<int> indexs = new List<int>(Enumerable.Range(0, maxValue));
		if (!CollectionHelper.IsNullOrEmpty(excludes))
		{
			foreach (int num in excludes)
			{
				indexs.Remove(num);
			}
		}

		foreach (T value in values)
		{
			int index = Random.Range(0, indexs.Count);
			source[indexs[index]] = value;
			indexs.RemoveAt(index);
		}
	}

	/// <summary>
	/// Returns a random item from <c>source</c>, which is not exist in <c>exludes</c> list
	/// </summary>
	/// <param name="source">
	/// A <see cref="ICollection{T}"/>
	/// </param>
	/// <param name="excludes">
	/// Indexes that must not be picked
	/// </param>
	/// <returns>
	/// A <see cref="T"/>
	/// </returns>
	public static T GetRandomItem<T>(this ICollection<T> source, out int index, int[] excludes)
	{
		// When no index is left, or excludes is longer than source, index is -1 and default(T) is
		// returned, so callers must check index before using the item.
		int maxValue = source.Count;

		if (!CollectionHelper.IsNullOrEmpty(excludes))
		{
			if (excludes.Length > maxValue)
			{
				index = -1;
				return default(T);
			}
			List<int> indexs = new List<int>(Enumerable.Range(0, maxValue));
			indexs.RemoveAll(x => excludes.Contains(x));
			if (indexs.Count == 0)
			{
				index = -1;
				return default(T);
			}
			index = indexs[Random.Range(0, indexs.Count)];
		}
		else
		{
			// Without excludes an empty source throws in ElementAt, since Random.Range(0, 0)
			// returns 0.
			index = Random.Range(0, maxValue);
		}

		// ElementAt walks the collection when it is not a list, so cost grows with size.
		return source.ElementAt(index);
	}

	public static T GetRandomItem<T>(this ICollection<T> source, out int index, List<int> excludes = null)
	{
		// Same rules as the int[] overload, and a null excludes list picks from every index.
		int maxValue = source.Count;
		if (!CollectionHelper.IsNullOrEmpty(excludes))
		{
			if (excludes.Count > maxValue)
			{
				index = -1;
				return default(T);
			}
			List<int> indexs = new List<int>(Enumerable.Range(0, maxValue));
			indexs.RemoveAll(x => excludes.Contains(x));
			if (indexs.Count == 0)
			{
				index = -1;
				return default(T);
			}
			index = indexs[Random.Range(0, indexs.Count)];
		}
		else
		{
			index = Random.Range(0, maxValue);
		}

		return source.ElementAt(index);
	}

	/// <summary>
	/// Returns a random item from <c>source</c>, which is not exist in <c>exludes</c> list
	/// </summary>
	/// <param name="source">
	/// An array of <c>T</c>
	/// </param>
	/// <param name="excludes">
	/// Indexes that must not be picked
	/// </param>
	/// <returns>
	/// A <see cref="T"/>
	/// </returns>
	public static T GetRandomItem<T>(this T[] source, out int index, int[] excludes)
	{
		// Same rules as the collection overloads, applied to an array.
		int maxValue = source.Length;
		if (!CollectionHelper.IsNullOrEmpty(excludes))
		{
			if (excludes.Length > maxValue)
			{
				index = -1;
				return default(T);
			}
			List<int> indexs = new List<int>(Enumerable.Range(0, maxValue));
			indexs.RemoveAll(x => excludes.Contains(x));
			if (indexs.Count == 0)
			{
				index = -1;
				return default(T);
			}
			index = indexs[Random.Range(0, indexs.Count)];
		}
		else
		{
			index = Random.Range(0, maxValue);
		}

		return source.ElementAt(index);
	}

	/// <summary>
	/// Returns a random item from <c>source</c>, which is not exist in <c>exludes</c> list
	/// </summary>
	/// <param name="source">
	/// An array of <c>T</c>
	/// </param>
	/// <param name="excludes">
	/// Indexes that must not be picked
	/// </param>
	/// <returns>
	/// A <see cref="T"/>
	/// </returns>
	public static T GetRandomItem<T>(this T[] source, out int index, List<int> excludes = null)
	{
		// Same rules, and the default null excludes picks from every index.
		int maxValue = source.Length;
		if (!CollectionHelper.IsNullOrEmpty(excludes))
		{
			if (excludes.Count > maxValue)
			{
				index = -1;
				return default(T);
			}
			List<int> indexs = new List<int>(Enumerable.Range(0, maxValue));
			indexs.RemoveAll(x => excludes.Contains(x));
			if (indexs.Count == 0)
			{
				index = -1;
				return default(T);
			}
			index = indexs[Random.Range(0, indexs.Count)];
		}
		else
		{
			index = Random.Range(0, maxValue);
		}

		return source.ElementAt(index);
	}
}
