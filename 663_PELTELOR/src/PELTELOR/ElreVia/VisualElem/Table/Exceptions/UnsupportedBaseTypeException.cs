using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem.Table.Exceptions
{
	/// <summary>
	/// Exception to signal that a base type is not supported by Table element
	/// </summary>
	sealed class UnsupportedBaseTypeException : ApplicationException
	{
		#region Fields (1) 

		/// <summary>
		/// Name of the base type the table element cannot show.
		/// </summary>
		string _stTypeName;
		#endregion Fields 

		#region Constructors (1) 

		/// <summary>
		/// Creates an exception reporting an unsupported element
		/// </summary>
		/// <param name="stTypeName"></param>
		internal UnsupportedBaseTypeException(string stTypeName)
		{
			this._stTypeName = stTypeName;
		}
		#endregion Constructors 

		#region Properties (1) 

		/// <summary>
		/// Returns the type name
		/// </summary>
		/// <returns></returns>
		internal string TypeName
		{
			get
			{
				return _stTypeName;
			}
		}
		#endregion Properties 
	}

	/// <summary>
	/// Exception to signal that a base type which is a user defined type could not be found
	/// </summary>
	sealed class UnknownUserDefinedTypeException : ApplicationException
	{
		#region Fields (1) 

		/// <summary>
		/// Name of the user-defined type that could not be found.
		/// </summary>
		string _sTypeName;
		#endregion Fields 

		#region Constructors (1) 

		/// <summary>
		/// Creates an exception reporting an unknown user defined type
		/// </summary>
		/// <param name="sTypeName"></param>
		internal UnknownUserDefinedTypeException(string sTypeName)
		{
			this._sTypeName = sTypeName;
		}
		#endregion Constructors 

		#region Properties (1) 

		/// <summary>
		/// Returns the undeclared type name
		/// </summary>
		/// <returns></returns>
		internal string TypeName
		{
			get
			{
				return _sTypeName;
			}
		}
		#endregion Properties 
	}
}
