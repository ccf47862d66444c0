/*
 * Identifies one per-row copy of a local variable by name, column and row. Equals and GetHashCode
 * both use the string built by GetVariable, so two instances with the same name, column and row
 * act as a single dictionary key.
 */
using System;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition
{
	/// <summary>
	/// <para>Helps the <see cref="PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition.ComplexInputLocalVarManager"/>
	/// in keeping track of already handled local variables.</para>
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{_stLocalVariable}_{_iColIndex}_{_iRowIndex}")]
	internal sealed class ComplexInputLocalVarIdentification
	{
		private string _stLocalVariable = null;
		private int _iColIndex = 0;
		private int _iRowIndex = 0;

		internal ComplexInputLocalVarIdentification(string stLocalVariable, int iColIndex, int iRowIndex)
		{
			this._stLocalVariable = stLocalVariable;
			this._iColIndex = iColIndex;
			this._iRowIndex = iRowIndex;
		}

		/// <summary>
		/// Joins the parts with underscores, so ("v", 2, 5) gives v_2_5. The row is typed object,
		/// so any value's string form can fill that position.
		/// </summary>
		internal static string GetVariable(string stLocalVariable, int iColIndex, object rowIndex)
		{
			return String.Format("{0}_{1}_{2}", stLocalVariable, iColIndex, rowIndex);
		}

		internal string GetVariable()
		{
			return GetVariable(_stLocalVariable, _iColIndex, _iRowIndex);
		}

		public override bool Equals(object obj)
		{
			if (obj is ComplexInputLocalVarIdentification)
			{
				ComplexInputLocalVarIdentification objToTest = (ComplexInputLocalVarIdentification)obj;
				return GetVariable().Equals(objToTest.GetVariable());
			}
			return false;
		}

		public override int GetHashCode()
		{
			return GetVariable().GetHashCode();
		}
	}
}
