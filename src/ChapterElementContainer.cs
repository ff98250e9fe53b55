/*
 * Holds at most one ChapterElement as its child. Setting a new one detaches the old one to the
 * scene root and parents the new one; setting the same one does nothing.
 */
using UnityEngine;

public class ChapterElementContainer : MonoBehaviour
{
	private ChapterElement element;

	public ChapterElement Element
	{
		get
		{
			return element;
		}
		set
		{
			if (element == value)
			{
				return;
			}
			if (element != null)
			{
				element.gameObject.transform.SetParent(null);
			}
			element = value;
			if (element != null)
			{
				element.gameObject.transform.SetParent(this.transform);
			}
		}
	}
}
