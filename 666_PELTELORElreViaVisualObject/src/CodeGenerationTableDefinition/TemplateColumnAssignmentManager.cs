using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition
{
	/// <summary>
	/// A table could be large and need scrolling in form of template pattern does.
	/// 
	/// In order to only generate code only for the rows that are actually visible one
	/// has to ensure that only code is being generated for for rows between 
	/// <predefinition>
	/// pTable^.m_iFirstRowIndex + pTable^.m_iFirstVisibleRow 
	/// </predefinition>
	/// and 
	/// <predefinition>
	/// pTable^.m_iFirstRowIndex + pTable^.m_iFirstVisibleRow + iDisplayedRows - 1
	/// </predefinition>
	/// 
	/// This class is there to encapsulate that logic.
	/// </summary>
	internal sealed class TemplateColumnRowAssignments : List<string>
	{
	}

	/// <summary>
	/// <para>How it works</para>
	/// <para>Statements from the template associated with this column are collected,
	/// while adding example evaluates the <code>PELTELOR.ElreVia.VisualElem.IVisualElemIndex.Index</code> of its 
	/// 
	///  <see cref="PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition.TemplateColumnRowAssignments"/>
	///  </para>
	/// </summary>
	internal sealed class TemplateColumnAssignmentManager
	{
		/// <summary>
		/// Row groups in first-insertion order; the dictionary maps a row index to its position in
		/// this list.
		/// </summary>
		private List<TemplateColumnRowAssignments> _lstTemplateColumnRowAssignments;
		private Dictionary<int, int> _htTemplateColumnRowAssignmentsIndex;

		internal TemplateColumnAssignmentManager()
		{
			_lstTemplateColumnRowAssignments = new List<TemplateColumnRowAssignments>();
			_htTemplateColumnRowAssignmentsIndex = new Dictionary<int, int>();
		}

		/// <summary>
		/// All assignments will be merged at rowindex sort order
		/// </summary>
		internal void AddAssignment(int iRowIndex, string stStatement)
		{
			TemplateColumnRowAssignments rowAssignments = null;
			int iIndex = -1;
			// Statements for a row already seen are appended to its existing group, keeping their
			// add order.
			if (_htTemplateColumnRowAssignmentsIndex.TryGetValue(iRowIndex, out iIndex))
			{
				rowAssignments = _lstTemplateColumnRowAssignments[iIndex];
			}
			else
			{
				rowAssignments = new TemplateColumnRowAssignments();
				iIndex = _lstTemplateColumnRowAssignments.Count;
				_lstTemplateColumnRowAssignments.Add(rowAssignments);
				_htTemplateColumnRowAssignmentsIndex.Add(iRowIndex, iIndex);
			}

			rowAssignments.Add(stStatement);
		}

		internal int[] GetRowIndices()
		{
			List<int> lstRowIndices = new List<int>();
			foreach (int iRowIndex in _htTemplateColumnRowAssignmentsIndex.Keys)
			{
				lstRowIndices.Add(iRowIndex);
			}
			// Rows are returned ascending whatever order they were added in, e.g. rows added as
			// 5,1,3 give [1,3,5].
			lstRowIndices.Sort();
			return lstRowIndices.ToArray();
		}

		internal string GetAssignments(int iRowIndex)
		{
			// An unknown row yields an empty string rather than null.
			string stAssignments = String.Empty;
			TemplateColumnRowAssignments rowAssignments = null;
			int iIndex = -1;
			if (_htTemplateColumnRowAssignmentsIndex.TryGetValue(iRowIndex, out iIndex))
			{
				rowAssignments = _lstTemplateColumnRowAssignments[iIndex];
				StringBuilder sb = new StringBuilder();
				int count = rowAssignments.Count;
				for (int i = 0; i < count; i++)
				{
					sb.AppendLine(rowAssignments[i]);
				}
				stAssignments = sb.ToString();
			}
			return stAssignments;
		}

		/// <summary>
		/// Wraps one statement in a bounds check on the computed array index, so rows past the data
		/// are skipped at runtime.
		/// </summary>
		internal static void AddStatement(StringBuilder sb, int iRowIndex, string stStatement)
		{
			string stRowIndexTerm = String.Format(" + {0}", iRowIndex);
            // For newer compilers row 0 omits the "+ 0" term, giving "...m_iFirstVisibleRow;".
            if (CompilerVersions.GE_V35_6 && iRowIndex == 0)
                stRowIndexTerm = String.Empty;
            sb.AppendLine(String.Format("iCurrArrayIndex := pTable^.m_iFirstRowIndex + pTable^.m_iFirstVisibleRow{0};", stRowIndexTerm));
            sb.AppendLine("IF iCurrArrayIndex >= pTable^.m_iFirstRowIndex AND iCurrArrayIndex <= iUpperArrayBound THEN");
			sb.AppendLine(stStatement);
			sb.AppendLine("END_IF");
		}

	}
}
