using System;

namespace PELTELOR.ElreVia.VisualElem.Table.Exceptions
{
	/// <summary>
	/// Exception caught while determining array bounds
	/// </summary>
	sealed class ArrayBoundsException : ApplicationException
	{
		#region Fields
		/// <summary>
		/// Holds the exception that stopped bound determination, so callers can inspect the
		/// original cause.
		/// </summary>
		System.Exception _exReason;
		#endregion Fields

		#region Constructors (1) 

		/// <param name="exReason">Wraps the exception caught while determining array bounds</param>
		internal ArrayBoundsException(System.Exception exReason)
		{
			_exReason = exReason;
		}
		#endregion Constructors

		#region Properties (1) 

		public System.Exception Reason
		{
			get
			{
				return _exReason;
			}
		}

		#endregion Properties 
	}
}
