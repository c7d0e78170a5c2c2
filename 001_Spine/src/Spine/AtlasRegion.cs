/*
 * Plain data for one region of an atlas page: its pixel rectangle, UVs, offsets, original size,
 * rotation, splits and pads.
 */
using System;

namespace Spine {
	public class AtlasRegion {
		public AtlasPage page;
		public String name;
		public int x, y, width, height;
		public float u, v, u2, v2;
		public float offsetX, offsetY;
		public int originalWidth, originalHeight;
		public int index;
		public bool rotate;
		public int[] splits;
		public int[] pads;
	}
}
