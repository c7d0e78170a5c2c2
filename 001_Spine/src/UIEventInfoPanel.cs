/*
 * Fills the panel's two Text fields with a name and description.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEventInfoPanel : MonoBehaviour
{
    public Text NameText;
    public Text DesText;
	
	public void Init(string name, string des)
	{
		NameText.text = name;
        DesText.text = des;
	}
}
