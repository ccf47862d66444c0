/*
 * Describes one type taken from a scoped variable. It captures the type's text, the application's
 * type name and an optional variable name, and it derives the name of the standard descriptor
 * variable from the type text.
 */
#region Using


#endregion

namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
	/// <summary>
	/// Class to describe a NativeElement scalar type
	/// </summary>
	internal class ScalarType : IScalarType
	{
		protected readonly string _stTypeName;
		protected string stDummy;
		protected readonly string _stVariableName = string.Empty;

		internal ScalarType(IScopedVariable scopedVariable, string variableName = "")
		{
			_stTypeName = scopedVariable.Type.ToString();
			TypeNameFromApp = scopedVariable.TypeNameFromApp;
			_stVariableName = variableName;
		}

		public string TypeName { get { return _stTypeName; } }

		public string TypeNameFromApp { get; set; }

		public string VariableName { get { return _stVariableName; } }

		public string TypeVariableName 
		{ 
			get 
			{ 
				return NativeElementTypeGeneratorUtilities.GetStandardTypeDescName(_stTypeName); 
			} 
			// Assigning this property does not change what the getter returns, because the getter
			// always derives the name from _stTypeName.
			set
			{
				// dummy for StructuredTypes
				stDummy = value;
			}
		}
	}
}
