using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.ImagePool;

/// <summary>
/// Contains the visu element identification implementation of builtin visual elements.
/// </summary>
namespace PELTELOR.ElreVia.VisualEditor
{
	#region VisualElementIdentification4Comparer

	/// <summary>
	/// Compares two instances of the <see cref="PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification4" />.
	/// </summary>
	/// <remarks>
	/// This class exists to accelerate the loading of the visual elements. See also the <see cref="PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification4"/>
	/// for further notes about this topic.
	/// </remarks>
	internal class VisualElementIdentification4Comparer : IComparer
	{
		private static VisualElementIdentification4Comparer _instance;

		internal static VisualElementIdentification4Comparer Instance
		{
			get
			{
				// Created on first access and reused for every later comparison.
				if (_instance == null)
				{
					_instance = new VisualElementIdentification4Comparer();
				}
				return _instance;
			}
		}

		private VisualElementIdentification4Comparer()
		{
		}

		#region IComparer Members

		public int Compare(object x, object y)
		{
			// When either side lacks IVisualElementIdentification4, or both flags are equal, the
			// result is 0. No order is defined among such elements.
			int iDiff = 0;
			if (x is PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification4 &&
				y is PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification4)
			{
				PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification4 elemIdX = (PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification4)x;
				PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification4 elemIdY = (PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification4)y;

				// The smaller flag sorts first: flags 2 and 5 give -1, and 5 and 2 give 1. Only
				// the sign is returned, never the difference.
				int iFlagX = elemIdX.GetSortFlag();
				int iFlagY = elemIdY.GetSortFlag();

				// the element with the smaller sort flag comes first
				if (iFlagX < iFlagY)
				{
					iDiff = -1;
				}
				else if (iFlagX > iFlagY)
				{
					iDiff = 1;
				}
			}

			return iDiff;
		}

		#endregion
	}

	#endregion

	#region class ShowInMessageBoxException


	/// <summary>
	/// An exception which can be used to submit an error message which should show to the user.
	/// The exception in the message will be thrown by the toolbox runtime, but not within the repository.
	/// </summary>
	internal class ShowInMessageBoxException : Exception
	{
		#region Constructors

		internal ShowInMessageBoxException(string msg)
			: base(msg)
		{
		}

		#endregion
	}
	#endregion

}
