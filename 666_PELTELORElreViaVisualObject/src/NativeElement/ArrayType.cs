/*
 * Holds immutable descriptions of array types. ArrayDimension keeps one pair of lower and upper
 * bounds. ArrayType adds an element type and a set of dimensions to the type and variable names it
 * inherits from ScalarType.
 */
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
	/// <summary>
	/// Class to describe a NativeElement array dimension
	/// </summary>
	internal class ArrayDimension
	{
		private readonly int _iLowerBound;
		private readonly int _iUpperBound;

		internal ArrayDimension(int iLowerBound, int iUpperBound)
		{
			_iLowerBound = iLowerBound;
			_iUpperBound = iUpperBound;
		}

		public int LowerBound { get { return _iLowerBound; } }
		public int UpperBound { get { return _iUpperBound; } }
	}

	/// <summary>
	/// Class to describe a NativeElement array type
	/// </summary>
	internal class ArrayType : ScalarType, IArrayType
	{
		private readonly ITypeBase _baseType;
		private readonly ArrayDimension[] _dimensions;

		internal ArrayType(ITypeBase baseType,
			ArrayDimension[] dimensions,
			IScopedVariable scopedVariable,
			string variableName = "")
			: base(scopedVariable, variableName)
		{
			// Only the element type is checked, and only in debug builds; the dimensions are
			// stored exactly as passed.
			Debug.Assert(baseType != null, "baseType != null");
			_baseType = baseType;
			_dimensions = dimensions;
		}

		public ITypeBase BaseType { get { return _baseType; } }
		/// <summary>
		/// Returns the stored array itself, so a caller shares it with this object.
		/// </summary>
		public ArrayDimension[] Dimensions { get { return _dimensions; } }
	}
}
