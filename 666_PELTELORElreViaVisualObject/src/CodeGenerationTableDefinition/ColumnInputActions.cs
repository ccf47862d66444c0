/*
 * Groups ColumnInputAction objects by column index, like ColumnComplexInputs. AddColumnInputAction
 * drops any action whose column index is int.MinValue, so only actions with a parsed column are
 * stored. GetColumns, GetColumnInputAction and HasInputAction read the grouped lists. Every lookup
 * goes through GetColumnInputActionList, which creates and stores an empty list for an unknown
 * index.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition
{
	internal sealed class ColumnInputActions
	{
		private Dictionary<int, List<ColumnInputAction>> m_ColumnInputActions = new Dictionary<int, List<ColumnInputAction>>();

		//===== PUBLIC METHODS =====
		internal void AddColumnInputAction (ColumnInputAction columnInputAction)
		{
			int iColIndex = columnInputAction.GetColIndex();
			if (int.MinValue != iColIndex)
			{
				List<ColumnInputAction> columnInputActionColumn
					= GetColumnInputActionList(iColIndex);	
				columnInputActionColumn.Add(columnInputAction);
			}
		}
// IMPORTANT to synch with other A&W targets in case of change!!!
		internal int[] GetColumns ()
		{
			int[] arrColumns = null;
			int iHashtableCount = m_ColumnInputActions.Count;
			if (0 < iHashtableCount)
			{
				arrColumns = new int[iHashtableCount];
				int idx = 0;
				foreach (int i in m_ColumnInputActions.Keys)
				{
					arrColumns[idx] = i;
					idx++;
				}
			}
            // Sorted only when GE_V35_1 is set; otherwise the order follows the dictionary's key
            // enumeration. Null is returned when no column exists.
            if (arrColumns != null && CompilerVersions.GE_V35_1)
            {
                Array.Sort(arrColumns);//To make test results deterministic we sort
            }
			return arrColumns;
		}
		internal ColumnInputAction[] GetColumnInputAction (int iColIndex)
		{	
			ColumnInputAction[] arrColumnInputAction = null;
			List<ColumnInputAction> columnInputActionColumn = GetColumnInputActionList(iColIndex);
			int iCountColumnInputActions = columnInputActionColumn.Count;
			if (0 < iCountColumnInputActions)
			{
				arrColumnInputAction = new ColumnInputAction[iCountColumnInputActions];
				int idx = 0;
				foreach (ColumnInputAction columnInputAction in columnInputActionColumn)
				{
					arrColumnInputAction[idx] = columnInputAction;
					idx++;
				}
			}
			return arrColumnInputAction;
		}
		/// <summary>
		/// Compares the integer codes from GetActionType, so an action with an unrecognised type
		/// name matches only EXECUTE_UNDEFINED.
		/// </summary>
		internal bool HasInputAction (int inputActionType, int iCol)
		{
			ColumnInputAction[] arrActions = GetColumnInputAction(iCol);
			if(arrActions != null)
			{
				for (int i = 0; i < arrActions.Length; i++)
				{
					if (inputActionType == arrActions[i].GetActionType())
					{
						return true;
					}
				}
			}
			return false;
		}

		//===== PRIVATE METHODS =====
		private List<ColumnInputAction> GetColumnInputActionList(int iColIndex)
		{
			List<ColumnInputAction> columnInputActionList = null;
			if (!m_ColumnInputActions.TryGetValue(iColIndex, out columnInputActionList))
			{
				columnInputActionList = new List<ColumnInputAction>();
				// Because the new list is stored, later GetColumns calls also report this index
				// even if nothing is ever added to it.
				m_ColumnInputActions[iColIndex] = columnInputActionList;
			}
			return columnInputActionList;
		}
	}
}
