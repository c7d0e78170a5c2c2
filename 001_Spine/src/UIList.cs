/*
 * Pools UIListElement copies of a hidden template. GetItem reuses a freed element or clones the
 * template, parents it beside the template and activates it. When a grid and content are set, it
 * also resizes the content height to fit the rows. ReleaseItem and Clear hide elements and move
 * them to the free list. Init hides the template and returns any active items to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIList : BehaviourEx
{
    public UIListElement templateItem;
	public RectTransform content;

	public GridLayoutGroup grid;

	protected List<UIListElement> _itemList = new List<UIListElement> ();
	protected List<UIListElement> _freeList = new List<UIListElement> ();

	public virtual void ReleaseItem(UIListElement ele)
	{
		FreeItem (ele);
	}

	public override void Init(BehaviourExPool pool = null)
	{
		base.Init(pool);
		templateItem.gameObject.SetActive(false);
		Clear();
	}

	void FreeItem(UIListElement ele)
	{
		ele.gameObject.SetActive(false);
		_itemList.Remove (ele);
		//if has
		ele.OnFree ();
		_freeList.Add (ele);
	}

	public UIListElement GetItem()
	{
		if (_freeList.Count == 0) {
			GameObject nItem = GameObject.Instantiate (templateItem.gameObject);
			UIListElement ele = nItem.GetComponent<UIListElement> ();
			nItem.transform.SetParent (templateItem.gameObject.transform.parent, false);
			// A new clone goes through FreeItem so it is hidden and pooled, letting the code below
			// treat new and reused elements alike.
			FreeItem (ele);
		}
		UIListElement obj = _freeList[_freeList.Count - 1];
		_freeList.RemoveAt (_freeList.Count - 1);

		obj.gameObject.transform.SetParent(templateItem.gameObject.transform.parent, false);

		_itemList.Add(obj);
		obj.OnActive (this);
		obj.gameObject.SetActive(true);

		if(content != null && grid != null)
		{
			Vector2 contentSize = content.sizeDelta;
			// Rows round up, e.g. 7 items at 3 per row give 2 + 1 = 3 rows; height is rows times
			// (cell + spacing) plus vertical padding.
			int row = _itemList.Count / grid.constraintCount;
			if((_itemList.Count % grid.constraintCount) > 0)
			{
				row ++;
			}
			contentSize.y = row * (grid.cellSize.y + grid.spacing.y) + grid.padding.vertical;
			content.sizeDelta = contentSize;
		}

		return obj;
	}

	public void Clear()
	{
		foreach(UIListElement obj in _itemList)
		{
			obj.gameObject.SetActive(false);
			obj.OnFree(); //if has
			_freeList.Add(obj);
		}
		// The list is emptied only after the loop, since it cannot change while being enumerated.
		_itemList.Clear();
	}

	public void OpenUI(string uiname)
	{

	}
}
