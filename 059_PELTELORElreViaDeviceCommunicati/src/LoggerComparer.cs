/*
 * Orders logger rows by one column in one direction, serving both the non-generic and the generic
 * sort interfaces.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	class LoggerComparer :IComparer, IComparer<AbstractLoggerNode>
	{
		private readonly int _sortColumn;
		private readonly SortOrder _sortOrder;

		internal LoggerComparer(int sortColumn, SortOrder sortOrder)
		{
			_sortColumn = sortColumn;
			_sortOrder = sortOrder;
		}

		public int Compare(object x, object y)
		{
			AbstractLoggerNode rowX = (AbstractLoggerNode)x;
			AbstractLoggerNode rowY = (AbstractLoggerNode)y;

			return this.Compare(rowX, rowY);
		}

		/// <summary>
		/// Severity, description and component are compared as strings with String.CompareTo, so
		/// severities sort alphabetically, e.g. "error" before "warning".
		/// </summary>
		public int Compare(AbstractLoggerNode x, AbstractLoggerNode y)
		{
			int result;
			switch (_sortColumn)
			{
				// Severity
				case AbstractLoggerNode.COLUMNINDEX_SEVERITY:
					result = x.Severity.CompareTo(y.Severity);
					break;

				// TimeStamp
				case AbstractLoggerNode.COLUMNINDEX_TIMESTAMP:
					result = x.TimeStamp.CompareTo(y.TimeStamp);
					// Rows with equal timestamps fall back to EntryHandle, so their order stays
					// fixed. Error nodes report MinValue and handle 0, so they come first in
					// ascending order.
					if (result == 0)
					{
						result = x.EntryHandle.CompareTo(y.EntryHandle);
					}
					break;

				// Description
				case AbstractLoggerNode.COLUMNINDEX_DESCRIPTION:
					result = x.Description.CompareTo(y.Description);
					break;

				// Component
				case AbstractLoggerNode.COLUMNINDEX_CMPID:
					result = x.ComponentName.CompareTo(y.ComponentName);
					break;

				default:
					// An unknown column returns 0 at once, skipping the descending flip below.
					return 0;
			}

			if (_sortOrder == SortOrder.Descending)
			{
				result = -result;
			}

			return result;
		}
	}
}
