/*
 * Groups ColumnComplexInput objects by column index so code can be generated one column at a time.
 * AddColumnComplexInput files each input under its GetColIndex value, including int.MinValue for
 * an unparsed index. GetColumns lists the indices that have an entry, GetColumnComplexInput copies
 * one column's inputs into an array, and HasComplexInput searches that array by name. Every lookup
 * goes through GetColumnComplexInputList, which creates an empty list for an unknown index, so
 * even a read adds that index to the keys GetColumns returns.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition
{
	internal sealed class ColumnComplexInputs
	{
        private Dictionary<int, List<ColumnComplexInput>> m_ColumnComplexInputs = 
            new Dictionary<int, List<ColumnComplexInput>>();

		//<<<<<< PUBLIC METHODS <<<<<<
		internal void AddColumnComplexInput (ColumnComplexInput columnComplexInput)
		{
			int iColIndex = columnComplexInput.GetColIndex();
			List<ColumnComplexInput> columnComplexInputColumn =
				GetColumnComplexInputList(iColIndex);
			columnComplexInputColumn.Add(columnComplexInput);
		}
// IMPORTANT to synch with other A&W targets in case of change!!!
		internal int[] GetColumns ()
		{
			int[] arrColumns = null;
			int iHashtableCount = m_ColumnComplexInputs.Count;
			if (0 < iHashtableCount)
			{
				arrColumns = new int[iHashtableCount];
				int idx = 0;
				foreach (int i in m_ColumnComplexInputs.Keys)
				{
					arrColumns[idx] = i;
					idx++;
				}
			}
            // Sorting happens only when CompilerVersions.GE_V35_1 is set; otherwise the order is
            // whatever the dictionary's key enumeration yields.
            if (arrColumns != null && CompilerVersions.GE_V35_1)
                Array.Sort(arrColumns);//To make test results deterministic we sort
            return arrColumns;
		}
		internal ColumnComplexInput[] GetColumnComplexInput (int iColIndex)
		{
			ColumnComplexInput[] arrColumnComplexInput = null;
			List<ColumnComplexInput> columnComplexInputColumn
				= GetColumnComplexInputList(iColIndex);
			int iCountColumnComplexInputs = columnComplexInputColumn.Count;
			// A column with an empty list yields null rather than an empty array, so callers must
			// check for null.
			if (0 < iCountColumnComplexInputs)
			{
				arrColumnComplexInput = new ColumnComplexInput[iCountColumnComplexInputs];
				int idx = 0;
				foreach (ColumnComplexInput columnComplexInput in columnComplexInputColumn)
				{
					arrColumnComplexInput[idx] = columnComplexInput;
					idx++;
				}
			}
			return arrColumnComplexInput;
		}
		internal bool HasComplexInput (string sInputName, int iColIndex)
		{
			bool bHasComplexInput = false;
			ColumnComplexInput[] colComplexInputs = GetColumnComplexInput(iColIndex);
			if (colComplexInputs != null)
			{
				int idy = 0;
				while (!bHasComplexInput && idy < colComplexInputs.Length)
				{
					// Names are compared with case-sensitive ordinal string equality, and
					// sInputName must not be null.
					if (sInputName.Equals(colComplexInputs[idy].GetInputName()))
					{
						bHasComplexInput = true;
					}
					else
					{
						idy++;
					}
				}				
			}
			return bHasComplexInput;
		}

		//>>>>>> PUBLIC METHODS >>>>>>

		//<<<<<< NON-PUBLIC METHODS <<<<<<
		private List<ColumnComplexInput> GetColumnComplexInputList (int iColIndex)
        {
            List<ColumnComplexInput> columnComplexInputList;

		    if (!m_ColumnComplexInputs.TryGetValue(iColIndex, out columnComplexInputList))
		    {
				columnComplexInputList = new List<ColumnComplexInput>();
				m_ColumnComplexInputs.Add(iColIndex, columnComplexInputList);
			}
			return columnComplexInputList;
		}
		//>>>>>> NON-PUBLIC METHODS >>>>>>
	}

}
