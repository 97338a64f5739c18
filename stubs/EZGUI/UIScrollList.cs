// Stands in for the EZ GUI framework: a scroll list whose items, in order, are parented under it.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour
{
	List<UIListItemContainer> items = new List<UIListItemContainer>();

	public UIListItemContainer ScrolledToItem { get; private set; }

	public void AddItem(UIListItemContainer item)
	{
		items.Add(item);
		item.transform.parent = transform;
	}

	public void ClearList(bool destroy)
	{
		foreach (UIListItemContainer item in items)
		{
			if (destroy)
			{
				Destroy(item.gameObject);
			}
			else
			{
				item.transform.parent = null;
			}
		}
		items.Clear();
		ScrolledToItem = null;
	}

	public void ScrollToItem(int index, float scrollTime, EZAnimation.EASING_TYPE easing)
	{
		ScrolledToItem = items[index];
	}
}
