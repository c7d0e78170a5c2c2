using Spine.Unity;
using UnityEngine;

/// <summary>
/// Dresses a skeleton as a pet: the skeleton shows the skin named slotOrSkin, and its two atlas pages draw with the
/// pet's textures. The atlas materials are shared by every skeleton of that kind, so each page gets a copy carrying
/// the texture, set as this skeleton's material override.
/// </summary>
public class SpineController
{
    public void SetSkeletonChange(SkeletonAnimation skeletonAnimation, string slotOrSkin, Texture2D tex1, Texture2D tex2)
    {
        skeletonAnimation.skeleton.SetSkin(slotOrSkin);

        Texture2D[] textures = { tex1, tex2 };
        Material[] pages = skeletonAnimation.GetComponent<MeshRenderer>().sharedMaterials;
        for (int i = 0; i < pages.Length && i < textures.Length; i++)
        {
            Material petMaterial = new Material(pages[i]);
            petMaterial.mainTexture = textures[i];
            skeletonAnimation.CustomMaterialOverride[pages[i]] = petMaterial;
        }
    }
}
