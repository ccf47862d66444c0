namespace PELTELOR.ElreVia.Safety
{
	#region Usings

	using System.Diagnostics.CodeAnalysis;

	#endregion

	/// <summary>
	/// This class represents a single variable declaration. Instances of this class are stored as declaration list elements in the SafetyData class
	/// </summary>
	/// <remarks>
	/// This class is somewhat redundant, because it has some functionalities that are provided by the Declaration class also.
	/// The same goes for the StructConstructDeclarations. 
	/// As they can have the same number of members, and the Declaration and StructConstructDeclaration is used nearly all over the place, I decided to keep
	/// these classes, but it should be documented here, that there are some flaws with these entities.
	/// Totally redone this class to have more compact code with more flexibility
	/// </remarks>
	public class Declaration2
	{
		#region Fields

		/// <summary>
		/// Bit 28 of nDeclCodeAndCommentRef. It lies inside the 0x0FFC_0000 scope mask, so Scope
		/// reads include this flag.
		/// </summary>
		[SuppressMessage("AP.Naming", "ProtectedConstantInstanceFieldName")]
		private const int nValueRefFlag = 0x10000000; // 1-bit switch of ValueRef in "ref-value"

		[SuppressMessage("AP.Naming", "ProtectedInstanceFieldName")]
		private int nDeclCodeAndCommentRef = 0;		// scope; starting bit for DC declaration code and comment string reference

		[SuppressMessage("AP.Naming", "ProtectedInstanceFieldName")]
		private int nTypeOrInitAndNameRef = 0;	// starting bit for name string reference (for normal structs) or type ref (for exted-struct types)

		private bool _isViewOnly = false;

		#endregion

		#region Properties

		/// <summary>
		/// SafetyScope: VAR_LOCAL, VAR_OUTPUT, VAR_GLOBAL (, VAR_INPUT, ...) not for GVL variable
		/// </summary>
		public SafetyScope2 Scope
		{
			// The scope occupies bits 27..18. Bits 31..28 outside the mask (other than the flag at
			// bit 28) and the comment ref in bits 15..0 are excluded.
			get { return new SafetyScope2(nDeclCodeAndCommentRef & 0x0FFC_0000); }
			// The setter only ORs bits in and never clears the old scope, so assigning a second
			// scope merges the two.
			set { nDeclCodeAndCommentRef |= value.ToInt(); }
		}

		/// <summary>
		/// Bit15..0: comment string ref; 0 means no comment
		/// </summary>
		public int CommentStringRef
		{
			get { return nDeclCodeAndCommentRef & 0x0000_FFFF; }
			// The value is masked to 16 bits and ORed in. A previous nonzero comment ref is not
			// cleared, so setting it only works once starting from 0.
			set { nDeclCodeAndCommentRef |= 0x0000_FFFF & value; }
		}

		/// <summary>
		/// this must be normal struct format; a struct extended for Task or VarConfig has been limited TypeRef 20-bit
		/// </summary>
		public int TypeOrInitRef
		{
			// The upper half is shifted down and masked, so a negative packed value still yields
			// 0..65535.
			get { return (nTypeOrInitAndNameRef >> 16) & 0x0000_FFFF; }
			// The 64-bit mask keeps only bits 31..16 after the shift. For example, 0x1234 is
			// stored as 0x1234_0000. Like the other setters it ORs, so it never clears.
			set { nTypeOrInitAndNameRef |= (int)(0xFFFF_0000L & (value << 16)); }
		}

		/// <summary>
		/// Bit15..0: name string ref; 0 means no name string so far
		/// </summary>
		public int NameStringRef
		{
			get { return nTypeOrInitAndNameRef & 0x0000_FFFF; }
			set { nTypeOrInitAndNameRef |= 0x0000_FFFF & value; }
		}

		/// <summary>
		/// Bit31: Doesn't contain data anymore => Variable is commented => View only for old projects
		/// </summary>
		public bool OutCommented
		{
			// Bit 31 is the sign bit, so int.MinValue tests exactly that bit.
			get { return (nDeclCodeAndCommentRef & int.MinValue) != 0; }
			// The bit can only be set this way. Assigning false leaves it unchanged.
			set { if (value) nDeclCodeAndCommentRef |= int.MinValue; }
		}

		/// <summary>
		/// Bit28: switch explicit initial value - ValueRef(Initializing value; only true init variable) vs Initializer at TypeOrInitRef
		/// </summary>
		public bool HasValueRef
		{
			get { return (nDeclCodeAndCommentRef & nValueRefFlag) != 0; }
			set { if (value) nDeclCodeAndCommentRef |= nValueRefFlag; }
		}

        public bool IsViewOnly
        {
            get { return _isViewOnly; }
            set { _isViewOnly = value; }
        }

        /// <summary>
        /// Declaration code and comment Ref
        /// </summary>
        public int DeclCodeAndCommentRef
        {
            get
            {
                // The getter has a side effect. In view-only mode, reading sets bits 31 and 30
                // permanently in the stored field, which also turns OutCommented on.
                if (_isViewOnly)
                { 
                    nDeclCodeAndCommentRef |= unchecked((int)0xC0000000);
                    return nDeclCodeAndCommentRef;
                }
                else
                {
                    return nDeclCodeAndCommentRef;
                }
            }
            set 
            {
                // Only both top bits together (0xC0000000) switch view-only mode on. The setter
                // never switches it off.
                if ((value & unchecked((int)0xC0000000)) == unchecked((int)0xC0000000))
                {
                    _isViewOnly = true;
                }

                // Unlike the property setters, this replaces the whole packed word, including
                // scope, flags and comment ref.
                nDeclCodeAndCommentRef = value;    
            }
        }

        /// <summary>
        /// Type or initializer and name Ref
        /// </summary>
        public int TypeOrInitAndNameRef
        {
            get { return nTypeOrInitAndNameRef; }
            set { nTypeOrInitAndNameRef = value; }
        }
		#endregion
	}
}
