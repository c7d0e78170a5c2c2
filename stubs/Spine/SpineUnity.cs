// Stand-in for the Spine runtime's Unity components (namespace Spine.Unity): SkeletonAnimation, SkeletonGraphic,
// the atlas asset and the inspector attributes. Nothing is drawn; the animation state advances with game time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class AtlasAsset : ScriptableObject
    {
    }

    public abstract class SpineAttributeBase : PropertyAttribute
    {
        public string dataField = "";
        public string startsWith = "";
        public bool includeNone = true;
    }

    public class SpineAnimation : SpineAttributeBase
    {
        public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false)
        {
            this.startsWith = startsWith;
            this.dataField = dataField;
            this.includeNone = includeNone;
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        [NonSerialized] public Skeleton skeleton = new Skeleton();

        /// <summary>Materials this skeleton draws with in place of the shared atlas materials.</summary>
        [field: NonSerialized]
        public Dictionary<Material, Material> CustomMaterialOverride { get; } = new Dictionary<Material, Material>();
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        /// <summary>The animation track 0 starts with (inspector value, set in the scene list or prefab).</summary>
        public string AnimationName;
        public bool loop;

        [NonSerialized] public AnimationState state = new AnimationState();

        public AnimationState AnimationState
        {
            get { return state; }
        }

        void Awake()
        {
            // A caller that set track 0 before this wakes keeps its animation.
            if (!string.IsNullOrEmpty(AnimationName) && state.GetCurrent(0) == null) state.SetAnimation(0, AnimationName, loop);
        }

        void Update()
        {
            state.Update(Time.deltaTime);
        }
    }

    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        [NonSerialized] readonly AnimationState state = new AnimationState();

        public AnimationState AnimationState
        {
            get { return state; }
        }

        void Update()
        {
            state.Update(Time.deltaTime);
        }
    }
}
