using System;

namespace PELTELOR.ElreVia.VisualElem.Table.Exceptions
{
	/// <summary>
	/// Exception to report an array with dimension different from one or two
	/// </summary>
	sealed class InvalidArrayDimensionsException : ApplicationException
	{
		/// <summary>
		/// Standard constructor
		/// </summary>
		internal InvalidArrayDimensionsException()
		{

		}
	}
}
