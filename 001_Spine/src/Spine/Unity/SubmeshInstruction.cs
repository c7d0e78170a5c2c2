/*
 * Describes one submesh to draw: a skeleton slot range, its material, clipping flags and raw
 * vertex and triangle counts.
 */
using UnityEngine;

namespace Spine.Unity {
	public struct SubmeshInstruction {
		public Skeleton skeleton;
		public int startSlot, endSlot;
		public Material material;
		public bool forceSeparate;
		public int preActiveClippingSlotSource;

		public int rawTriangleCount;
		public int rawVertexCount;
		public int rawFirstVertexIndex;
		public bool hasClipping;

		/// <summary>
		/// Counts endSlot as exclusive; startSlot 3 and endSlot 7 give 4.
		/// </summary>
		public int SlotCount { get { return endSlot - startSlot; } }
	}
}
