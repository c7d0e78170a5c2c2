/*
 * Shows a bubble with one debuff icon at a time while the combat buff manager reports icons to
 * show, stepping through its debuff icon names every two seconds of display time, and hides
 * everything otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerDebuff : MonoBehaviour
{
	public GameObject BubbleObj;
	public GameObject DebufGroup;
	public DebuffIcon[] DebuffIconObj;

	private float showTime;

	// Start is called before the first frame update
	void Start()
	{
		// Bobs the icon group 0.05 units down and back, looping every 0.3 seconds.
		iTween.MoveBy(DebufGroup, iTween.Hash("y", -0.05f, "easeType", iTween.EaseType.easeInCubic, "loopType", iTween.LoopType.pingPong, "time", 0.3f));
	}

	// Update is called once per frame
	void Update()
	{
		if (CombatBuffManager.Instance.HaveShowIcon())
		{
			BubbleObj.SetActive(true);
			DebufGroup.SetActive(true);
			List<string> tmpBuffIcon = CombatBuffManager.Instance.GetDebuffIcon();
			// Example: after 5 seconds with 3 icons, (int)2.5 is 2, and 2 % 3 picks the third
			// name.
			int totalIndex = (int)(showTime / 2) % tmpBuffIcon.Count;
			for (int i = 0; i < DebuffIconObj.Length; i++)
			{
				// Only the icon whose name matches the current entry stays visible.
				if (DebuffIconObj[i].name == tmpBuffIcon[totalIndex])
				{
					DebuffIconObj[i].icon.SetActive(true);
				}
				else
				{
					DebuffIconObj[i].icon.SetActive(false);
				}
			}
			showTime += Time.deltaTime;
		}
		else
		{
			// Resetting makes the next display start from the first icon.
			showTime = 0;
			DebufGroup.SetActive(false);
			BubbleObj.SetActive(false);
		}
	}
}
