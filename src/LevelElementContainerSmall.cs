/*
 * Holds at most one LevelElementSmall as its child. Setting a new one detaches the old one to the
 * scene root and parents the new one; setting the same one does nothing.
 */
using UnityEngine;

public class LevelElementContainerSmall : MonoBehaviour
{
	private LevelElementSmall element;

	public LevelElementSmall Element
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
