using Spine.Unity;
using UnityEngine;

public class SpineController
{
    public void SetSkeletonChange(SkeletonAnimation skeletonAnimation, string slotOrSkin, Texture2D tex1, Texture2D tex2) { }
}
