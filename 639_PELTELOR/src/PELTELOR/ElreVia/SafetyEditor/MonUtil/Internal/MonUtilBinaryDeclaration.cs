/*
 * Holds one raw declaration entry as two packed 32-bit words and decodes them on demand: flag bits
 * from the first word and two 16-bit references from the second.
 */
using PELTELOR.ElreVia.Safety;
namespace PELTELOR.ElreVia.SafetyEditor.MonUtil.Internal
{
	#region class MonUtilBinaryDeclaration

	[ConditionalActivateMessages("AP.Safety")]
	internal class MonUtilBinaryDeclaration 
	{
		/// <summary>
		/// Bit 28: when it is set, the table reader resolves TypeOrInitRef through the value table
		/// instead of the string table.
		/// </summary>
		private const int VALUE_REF_FLAG = unchecked((int)(0x10000000));
		private const int OUTCOMMENTED_FLAG = unchecked((int)(0x80000000));
		
		private int _nDeclCodeAndCommentRef = 0;
		private int _nTypeOrInitAndNameRef = 0;
	
		internal MonUtilBinaryDeclaration ()
		{
		}
		
		#region methods
		#endregion

		#region properties and fields
		#endregion
		internal int DeclCodeAndCommentRef
		{
			get
			{
				return _nDeclCodeAndCommentRef;
			}
			set
			{
				_nDeclCodeAndCommentRef = value;
			}
		}
		
		internal int TypeOrInitAndNameRef
		{
			get
			{
				return _nTypeOrInitAndNameRef;
			}
			set
			{
				_nTypeOrInitAndNameRef = value;
			}
		}
		
		internal bool IsSubDeclaration
		{
			get
			{
				// The mask keeps bits 21 to 27. For example, 0x84400123 leaves 0x04400000, which
				// still counts as a sub-declaration.
				int nOnlyTypeOfDeclFlags = _nDeclCodeAndCommentRef & 0x0FE00000;

				return ((0x04200000 == nOnlyTypeOfDeclFlags)
					|| (0x04400000 == nOnlyTypeOfDeclFlags)
					|| (0x04600000 == nOnlyTypeOfDeclFlags)
					|| (0x04800000 == nOnlyTypeOfDeclFlags));
			}
		}

		internal int TypeOrInitRef
		{
			get
			{
				// The right shift copies the sign bit, so the mask is needed: 0x80120034 gives
				// 0x8012 here and 0x0034 for NameStringRef.
				return (_nTypeOrInitAndNameRef>>16)&0x0000FFFF;
			}
		}

		internal int NameStringRef
		{
			get
			{
				return _nTypeOrInitAndNameRef & 0x0000FFFF;
			}
		}
		
		internal bool OutCommented
		{
			get
			{
				return (_nDeclCodeAndCommentRef & OUTCOMMENTED_FLAG) != 0;
			}
		}
		
		internal bool HasValueRef
		{
			get
			{
				return (_nDeclCodeAndCommentRef & VALUE_REF_FLAG) != 0;
			}
		}
	}
	#endregion
}
