using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition
{
	/// <summary>
	/// Working on the assumption that for each local variable for a complex
	/// input the exact same amount of instances will be required at runtime 
	/// time we need to create a local variable instance for each row of the table 
	/// </summary>
	internal sealed class ComplexInputLocalVarManager
	{
		private Dictionary<ComplexInputLocalVarIdentification, object> _htAlreadyDeclaredVariables;
		private List<ComplexInputLocalVarIdentification> _lstVariables;
		// identifier(s) from the referenced element (e.g. [Input.]Columns.Column.[0]complex_var)
		private Dictionary<string, object> _htOriginallyDeclaredVariables;

		internal ComplexInputLocalVarManager()
		{
			_htAlreadyDeclaredVariables = new Dictionary<ComplexInputLocalVarIdentification, object>();
			_lstVariables = new List<ComplexInputLocalVarIdentification>();
			_htOriginallyDeclaredVariables = new Dictionary<string, object>();
		}

        /// <summary>
        /// Declares one copy of each "__LAZY" variable per row, for rows 0..iLastArrayIndex
        /// inclusive; a negative bound yields none. Non-lazy variables are skipped.
        /// </summary>
        internal void AddLocalVariables(IEnumerable<VarInfo> localVars, int iColIndex, int iLastArrayIndex)
		{
            foreach (var localVar in localVars)
			{
				for (int iRowIndex = 0; iRowIndex <= iLastArrayIndex; iRowIndex++)
				{
					if (localVar.type.Equals("__LAZY"))
					{
						string stLocalVariable = localVar.name;
						ComplexInputLocalVarIdentification id =
							new ComplexInputLocalVarIdentification(stLocalVariable, iColIndex, iRowIndex);

						// Duplicate (name, column, row) triples are ignored, so repeated calls
						// keep each declaration once.
						if (!_htAlreadyDeclaredVariables.ContainsKey(id))
						{
							// The list keeps first-insertion order, so the declaration text comes
							// out in a stable order.
							_lstVariables.Add(id);
							_htAlreadyDeclaredVariables.Add(id, null);
						}

						// Records the bare name once regardless of column, so HasVariable answers
						// across all columns.
						if (!HasVariable(stLocalVariable))
						{
							_htOriginallyDeclaredVariables.Add(stLocalVariable, null);
						}
					}
				}
			}
		}

		/// <summary>
		///		<para>Needs to generate a string representation
		///		of the new variables then...</para>
		/// </summary>
		internal string LocalVariableDeclaration
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (ComplexInputLocalVarIdentification id in _lstVariables)
				{
					// Emits one line per row copy, e.g. "v_2_0 : __LAZY;".
					sb.AppendLine(String.Format("{0} : __LAZY;", id.GetVariable()));
				}
				return sb.ToString();
			}
		}

		internal bool HasVariable(string stOriginallyDeclaredVariable)
		{
			return _htOriginallyDeclaredVariables.ContainsKey(stOriginallyDeclaredVariable);
		}
	}
}
