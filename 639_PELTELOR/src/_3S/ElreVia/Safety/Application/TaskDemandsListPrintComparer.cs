/*
 * Holds two helpers for safety task lists. The first is a print painter that lays out a task
 * document as a stack of printable parts. The second is a diff comparer that decides which task
 * entries match when two lists are compared. The comparer casts every item it receives to
 * ISafetyTaskListEntry.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using _3S.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using _3S.ElreVia.ProjectCompare;

namespace _3S.ElreVia.Safety.Application
{
	public class TaskPrintPainter : AbstractSafetyBasePrintPainter
	{
		/// <summary>
		/// Parts print in list order: the property lines, a blank line, the pin state, a blank
		/// line, the cycle time, a blank line, and finally the table. Header lines use a bold copy
		/// of the editor font, while the table keeps the editor font itself.
		/// </summary>
		public TaskPrintPainter(List<String> props, List<List<String>> table, String stTableTitle, String stPinState, String stCycleTime, Font editorFont)
		{
			Font fontHead = new Font(editorFont, FontStyle.Bold);
			_allPartsToPrint = new List<AbstractSafetyPartPrintPainter>();
			_allPartsToPrint.Add(new MultiLinePrintPainter(props, fontHead));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<String>(new String[] { String.Empty }), fontHead));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<String>(new String[] { stPinState }), fontHead));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<String>(new String[] { String.Empty }), fontHead));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<String>(new String[] { stCycleTime }), fontHead));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<String>(new String[] { String.Empty }), fontHead));
			_allPartsToPrint.Add(new TablePrintPainter(table, stTableTitle, editorFont));
			//remember here already the first object to print 
			_printNext = _allPartsToPrint[0];
		}
	}	// class TaskPrintPainter

	#region SafetyTaskEntryComparer

	public class SafetyTaskEntryComparer : IDiffComparer
	{
		#region IDiffComparer Members

		/// <summary>
		/// Entries match on the program name alone, ignoring case, so "Prog_A" and "prog_a" are
		/// equal whatever their check flag or comment. Both items are cast, so an item of any other
		/// type throws InvalidCastException.
		/// </summary>
		public bool Equals(object leftItem, object rightItem, 
			bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			ISafetyTaskListEntry leftSplitter = (ISafetyTaskListEntry)leftItem;
			ISafetyTaskListEntry rightSplitter = (ISafetyTaskListEntry)rightItem;

			bool bEquals = 
				leftSplitter.Program.ToLowerInvariant() == rightSplitter.Program.ToLowerInvariant();			

			return bEquals;
		}

		public int GetHashCode(object item, 
			bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			ISafetyTaskListEntry splitter = (ISafetyTaskListEntry)item;

            // The hash text joins the check flag text, the lower-cased program name and the
            // comment.
            String stToHash =
                splitter.Checked.ToString() +
                splitter.Program.ToLowerInvariant() +
                splitter.Comment;

			int nHashCode = stToHash.GetHashCode();

			return nHashCode;
		}

		#endregion
	}
	#endregion

}
