namespace DorsaVo {
	using System;
	
	/// <summary>
	/// LXDArrayBitExtension represents extended array bit elements of parameter values set elements.
	/// </summary>
	public class LXDArrayBitExtension : LXDElement {
		/// <summary>
		/// LXD_INDEX
		/// </summary>
		public const string LXD_INDEX = "Index";
		/// <summary>
		/// LXD_BITCOUNT
		/// </summary>
		public const string LXD_BITCOUNT = "BitCount";
		/// <summary>
		/// LXD_ARRAYBITEXTENSION
		/// </summary>
		public const string LXD_ARRAYBITEXTENSION = "ArrayBitExtension";

		/// <summary>
		/// Creates an array bit extension element.
		/// </summary>
		/// <param name="parentLXDElement">Parent element.</param>
		public LXDArrayBitExtension(LXDElement parentLXDElement)
            :base(parentLXDElement) {
        }
		/// <summary>
		/// Creates an array bit extension element with the given element name.
		/// </summary>
		public LXDArrayBitExtension(LXDElement parentLXDElement, string name)
            :base(parentLXDElement, name) {
        }
        #region LXDArrayBitExtension' Attributes

		/// <summary>
		/// Returns the value of the attribute &lt;Index&gt;.
		/// </summary>
		public int Index {
			get {
                // Stored as hex without a prefix, e.g. 255 is stored as "FF". A missing Index
                // attribute makes Parse throw.
                return Int32.Parse(_attributes[LXD_INDEX], System.Globalization.NumberStyles.HexNumber);
            }
            set
            {
                // Writes uppercase hex; a negative value is written as its 32-bit two's
                // complement, e.g. -1 becomes "FFFFFFFF".
                if (_attributes[LXD_INDEX] == null) _attributes.Add(LXD_INDEX, String.Format(@"{0:X}", value));
                else _attributes[LXD_INDEX] = String.Format(@"{0:X}", value);
            }
        }
        /// <summary>
        /// Returns the value of the attribute &lt;BitCount&gt;.
        /// </summary>
        public int BitCount
        {
            get
            {
                if (_attributes[LXD_BITCOUNT] == null)
                {
                    // A missing BitCount means one bit.
                    return 1;
                }
                return Int32.Parse(_attributes[LXD_BITCOUNT], LXD.NUMERICFORMATPROVIDER);
            }
            set
            {
                if (_attributes[LXD_BITCOUNT] == null) _attributes.Add(LXD_BITCOUNT, value.ToString(LXD.NUMERICFORMATPROVIDER));
                else _attributes[LXD_BITCOUNT] = value.ToString(LXD.NUMERICFORMATPROVIDER);
            }
		}
		#endregion
     }
}
