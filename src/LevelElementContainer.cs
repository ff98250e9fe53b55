/*
 * Holds at most one LevelElement as its child. Setting a new one detaches the old one to the scene
 * root and parents the new one; setting the same one does nothing.
 */
using UnityEngine;

public class LevelElementContainer : MonoBehaviour
{
	private LevelElement element;

	public LevelElement Element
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
