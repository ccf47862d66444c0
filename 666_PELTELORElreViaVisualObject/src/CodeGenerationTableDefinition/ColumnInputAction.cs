/*
 * Describes one action attached to a table column element: an action type name, a statement
 * string, collected expressions, and the column index taken from the element's instance name.
 * DetermineColumnIndex is static and is also used by ColumnComplexInput, so both classes read the
 * column number the same way. GetActionType maps the stored type name to one of the EXECUTE
 * constants on every call.
 */
using System;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition
{
	internal sealed class ColumnInputAction
	{
		internal static readonly int EXECUTE_UNDEFINED = 0;
		internal static readonly int EXECUTEDIALOGCLOSED = 1;
		internal static readonly int EXECUTEMOUSECLICK = 2;
		internal static readonly int EXECUTEMOUSEDOWN = 3;
		internal static readonly int EXECUTEMOUSEENTER = 4;
		internal static readonly int EXECUTEMOUSELEAVE = 5;
		internal static readonly int EXECUTEMOUSEMOVE = 6;
		internal static readonly int EXECUTEMOUSEUP = 7;
		private string m_sActionType;
		private string m_sStatements;
		private string[] m_stCollectedExpressions;
		private int m_iColIndex = int.MinValue;
		
		//===== CONSTRUCTOR =====
		internal ColumnInputAction (string sActionType, string sStatements,
		                            IVisualElem visualElem, string[] stCollectedExpressions)
		{		
			m_sActionType = sActionType;
			m_sStatements = sStatements;
			m_iColIndex = DetermineColumnIndex(visualElem);
		    m_stCollectedExpressions = stCollectedExpressions;
		}

		/// <summary>
		/// Finds the text Columns.Column.[ and parses the characters up to the next ]. For
		/// Columns.Column.[3].Template the start moves 16 characters past the match, the substring
		/// is 3, and the result is 3.
		/// </summary>
		internal static int DetermineColumnIndex (IVisualElem visualElem)
		{
			int iColIndex = int.MinValue;
			string stInstanceName = visualElem.InstanceName;
			string stColumnRow = "Columns.Column.[";	
			int iStartIdx = stInstanceName.IndexOf(stColumnRow);
			int iEndIdx = int.MinValue;
			string stColumnIndexAsString = null;
			if (0 <= iStartIdx)
			{
				iStartIdx += stColumnRow.Length;
				iEndIdx = stInstanceName.IndexOf("]", iStartIdx);	
			}
			// At least one character must lie between [ and ]. A missing ] sets iEndIdx to -1, and
			// an empty [] fails this test, so both cases return int.MinValue.
			if (0 <= iStartIdx && iStartIdx < iEndIdx)
			{
				stColumnIndexAsString = stInstanceName.Substring(iStartIdx, iEndIdx - iStartIdx);
			}
			if (!string.IsNullOrEmpty(stColumnIndexAsString))
			{
				try
				{
					iColIndex = Int32.Parse(stColumnIndexAsString);
				}
				catch (FormatException)
				{
					// Non-numeric text between the brackets leaves the result at int.MinValue.
					;// ignore
				}
			}
			return iColIndex;
		}

		//===== PUBLIC INTERFACE =====
		internal int GetActionType ()
		{
			int iActionType = EXECUTE_UNDEFINED;
			// An unknown or null type name matches no case and yields EXECUTE_UNDEFINED (0).
			switch (m_sActionType)
			{
				case ("EXECUTEDIALOGCLOSED"):
					iActionType = EXECUTEDIALOGCLOSED;
					break;
				case ("EXECUTEMOUSECLICK"):
					iActionType = EXECUTEMOUSECLICK;
					break;
				case ("EXECUTEMOUSEDOWN"):
					iActionType = EXECUTEMOUSEDOWN;
					break;
				case ("EXECUTEMOUSEENTER"):
					iActionType = EXECUTEMOUSEENTER;
					break;
				case ("EXECUTEMOUSELEAVE"):
					iActionType = EXECUTEMOUSELEAVE;
					break;
				case ("EXECUTEMOUSEMOVE"):
					iActionType = EXECUTEMOUSEMOVE;
					break;
				case ("EXECUTEMOUSEUP"):
					iActionType = EXECUTEMOUSEUP;
					break;
			}
			return iActionType;
		}
		internal int GetColIndex ()
		{
			return m_iColIndex;
		}
		internal string GetStatements ()
		{
			return m_sStatements;
		}
        internal string[] GetCollectedExpressions()
		{
			return m_stCollectedExpressions;
        }
        
	}
}
