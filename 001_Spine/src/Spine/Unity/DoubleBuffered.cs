using System;

namespace Spine.Unity {
	/// <summary>A generic Double Buffer class. It contains two instances of the same type and can switch between them.</summary>
	public class DoubleBuffered<T> where T : new() {
		/// <summary>
		/// Starts false, so GetCurrent returns b until the first GetNext.
		/// </summary>
		private bool usingA;
		private readonly T a = new T();
		private readonly T b = new T();

		public DoubleBuffered () {}

		/// <summary>Returns the current instance. See <see cref="GetNext"/> for more information.</summary>
		public T GetCurrent () {
			return this.usingA ? a : b;
		}

		/// <summary>
		/// Returns the next instance. The current instance switches from "A" to "B", or vice-versa.
		/// </summary>
		public T GetNext () {
			// Flipping first makes GetNext and a following GetCurrent return the same instance.
			this.usingA = !this.usingA;
			return usingA ? a : b;
		}
	}
}
