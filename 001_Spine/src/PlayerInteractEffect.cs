using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// The popup over the hero (or a town building) when something is gained or lost: a resource animation, an item
/// icon or a debuff icon, and a coloured text.
/// </summary>
public class PlayerInteractEffect : MonoBehaviour
{
    public SkeletonAnimation ResSpine;
    public SpriteRenderer ItemImage;
    public SpriteRenderer DebuffImage;
    public Text NumText;

    /// <summary>
    /// An empty name hides its part; the sprite and debuff names are icons under Resources/Icon.
    /// </summary>
    public void Init(string spine, string sprite, string debuff, string text, Color color)
    {
        ResSpine.gameObject.SetActive(spine != string.Empty);
        if (spine != string.Empty)
        {
            ResSpine.AnimationState.SetAnimation(0, spine, false);
        }
        ItemImage.gameObject.SetActive(sprite != string.Empty);
        if (sprite != string.Empty)
        {
            ItemImage.sprite = Resources.Load<Sprite>("Icon/" + sprite);
        }
        DebuffImage.gameObject.SetActive(debuff != string.Empty);
        if (debuff != string.Empty)
        {
            DebuffImage.sprite = Resources.Load<Sprite>("Icon/" + debuff);
        }
        NumText.color = color;
        NumText.text = text;
    }
}
