/*
 * Serves as the key for cached pens. Two descriptors are equal when their color keys match by
 * string equality and their widths are exactly equal, and the hash XORs both.
 */
using System;

namespace PELTELOR.ELREVIA.LadderEditor.Paint;

internal sealed partial class GdiObjectCache {
	private sealed class PenDesc : IEquatable<PenDesc> {
		public string ColorKey {
			get;
		}

		public float Width {
			get;
		}

		public PenDesc(string colorKey, float width) {
			this.ColorKey = colorKey;
			this.Width = width;
		}

		public bool Equals(PenDesc other) {
			if ((object) this == other)
				return true;

			return other != null && this.ColorKey == other.ColorKey && this.Width == other.Width;
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as PenDesc);
		}

		public override int GetHashCode()
		{
			return this.ColorKey.GetHashCode() ^ this.Width.GetHashCode();
		}
	}
}
