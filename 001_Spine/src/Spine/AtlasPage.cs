/*
 * Plain data for one atlas texture page: its format, filtering, wrapping and size.
 */
using System;

namespace Spine {
	public class AtlasPage {
		public String name;
		public Format format;
		public TextureFilter minFilter, magFilter;
		public TextureWrap uWrap, vWrap;
		public Object rendererObject;
		public int width, height;
	}
}
