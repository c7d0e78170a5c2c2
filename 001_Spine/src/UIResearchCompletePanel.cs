/*
 * Displays the result of a finished research. Init hides every badge, the icon and all stars. It
 * then turns on the badge that matches the research type string, or shows an item icon for
 * recipes. Next it sets the name text and schedules three star effects. The stars appear through
 * Unity's Invoke, which calls the private ShowStar methods by their string names.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIResearchCompletePanel : UIPanel
{
	public GameObject BuildingUp;
	public GameObject SpeedUp;
	public GameObject GridUp;
	public GameObject Wood;
	public GameObject Metal;
	public GameObject Silk;
	public GameObject Food;
	public GameObject Gem;
	public Image IconImage;
	public Text NameText;
	public GameObject StarParticle1;
	public GameObject StarParticle2;
	public GameObject StarParticle3;

	public void Init(string researchType,string researchName,string researchPara)
	{
		// Everything is reset first so that a reused panel does not keep the previous badge or
		// stars.
		IconImage.gameObject.SetActive(false);
        BuildingUp.SetActive(false);
        SpeedUp.SetActive(false);
        GridUp.SetActive(false);
        Wood.SetActive(false);
        Metal.SetActive(false);
        Silk.SetActive(false);
        Food.SetActive(false);
        Gem.SetActive(false);
        StarParticle1.SetActive(false);
        StarParticle2.SetActive(false);
        StarParticle3.SetActive(false);
         // A type that matches no branch shows no badge and no icon, only the name.
         if (researchType == "building_level")
		{
			BuildingUp.SetActive(true);
		}
		else if (researchType == "order_count")
		{
			GridUp.SetActive(true);
		}
		else if (researchType == "speed_inc")
		{
			SpeedUp.SetActive(true);
		}
		else if (researchType == "wood_storage")
		{
			Wood.SetActive(true);
		}
		else if (researchType == "metal_storage")
		{
			Metal.SetActive(true);
		}
		else if (researchType == "silk_storage")
		{
			Silk.SetActive(true);
		}
		else if (researchType == "food_storage")
		{
			Food.SetActive(true);
		}
		else if (researchType == "gem_storage")
		{
			Gem.SetActive(true);
		}
		else if(researchType == "recipe")
		{
			// For recipes, researchPara is treated as an item key, and the icon loads from
			// Resources under "Icon/" plus the item's iconName.
			int itemId = DataManager.Instance.GetId<ItemInfo>(researchPara);
			ItemInfo itemInfo = DataManager.Instance.GetData<ItemInfo>(itemId); 
			IconImage.gameObject.SetActive(true);
			Sprite sp = Resources.Load<Sprite>("Icon/" + itemInfo.iconName);
			IconImage.sprite = sp;
			// Sizes the icon to the sprite's own pixel size, so a 64×48 sprite gives a 64×48
			// image.
			IconImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(sp.rect.width, sp.rect.height); 
		}
		NameText.text = researchName;
        // Stars appear at 0.1, 0.45 and 0.8 seconds, 0.35 seconds apart.
        Invoke("ShowStar1",0.1f);
        Invoke("ShowStar2", 0.45f);
        Invoke("ShowStar3", 0.8f);
	}
	/// <summary>
	/// Stars are switched on here; Init hides them again for the next showing.
	/// </summary>
	private void ShowStar1()
	{
        StarParticle1.SetActive(true);
    }
    private void ShowStar2()
    {
        StarParticle2.SetActive(true);
    }
    private void ShowStar3()
    {
        StarParticle3.SetActive(true);
    }

	public void ClosePanel()
	{
		Close();
	}
}
