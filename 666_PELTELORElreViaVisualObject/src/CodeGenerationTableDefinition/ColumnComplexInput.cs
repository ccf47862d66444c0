/*
 * Holds one complex input of a table column: its name, its statement lines, local variables
 * assigned after construction, and the column index that ColumnInputAction.DetermineColumnIndex
 * parses from the element's instance name.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition
{
	internal sealed class ColumnComplexInput
	{
		internal static readonly string TOGGLE = "Toggle";
		internal static readonly string TAP = "Tap";
		private string m_sInputName;
		private string[] m_sStatements;
		/// <summary>
		/// Stays int.MinValue when the instance name carries no parsable column index.
		/// </summary>
		private int m_iColIndex = int.MinValue;
        private IEnumerable<PELTELOR.ElreVia.VisualObject.CodeGeneration.VarInfo> m_localVars;

		//===== CONSTRUCTOR =====
		internal ColumnComplexInput (string sInputName, string[] arrStatements,
		                             IVisualElem visualElem)
		{		
			m_sStatements = arrStatements;
			m_sInputName = sInputName;
			m_iColIndex = ColumnInputAction.DetermineColumnIndex(visualElem);	
		}

	    /// <summary>
	    /// The constructor does not set this, so it is null until a caller assigns it.
	    /// </summary>
	    internal IEnumerable<PELTELOR.ElreVia.VisualObject.CodeGeneration.VarInfo> LocalVars
	    {
	        get { return m_localVars; }
	        set { m_localVars = value; }
	    }

		//===== PUBLIC INTERFACE =====
		internal int GetColIndex ()
		{
			return m_iColIndex;
		}

		internal string[] GetStatements ()
		{
			return m_sStatements;
		}

		internal string GetInputName ()
		{
			return m_sInputName;
		}
	}
}
