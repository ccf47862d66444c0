/*
 * Exception that carries a lower and an upper array bound, stored at construction and read back
 * through two getters; no message is passed to the base class.
 */
using System;

namespace PELTELOR.ElreVia.VisualElem.Table.Exceptions
{
	sealed class ReverseArrayBoundsException : ApplicationException
	{
		#region Fields 
		private int m_LowerBound;
		private int m_UpperBound;
		#endregion Fields

		#region Constructors 
		internal ReverseArrayBoundsException(int iLowerBound, int iUpperBound)
		{
			m_LowerBound = iLowerBound;
			m_UpperBound = iUpperBound;
		}
		#endregion Constructors

		internal int GetLowerBound()
		{
			return m_LowerBound;
		}

		internal int GetUpperBound()
		{
			return m_UpperBound;
		}
	}
}
