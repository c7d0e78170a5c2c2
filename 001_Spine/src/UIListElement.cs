/*
 * Base for pooled list entries: UIList calls OnActive with itself when handing one out and OnFree
 * when taking it back.
 */
using UnityEngine;

public class UIListElement : BehaviourEx
{
	protected UIList _parent;

    // interface -------------
    public virtual void OnActive (UIList parent) {
		_parent = parent;
	}
	
	public virtual void OnFree () {
	}
}
