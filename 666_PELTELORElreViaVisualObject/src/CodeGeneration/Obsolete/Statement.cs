/*
 * Holds one ST statement's text plus any local variables it needs declared.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	#region class Statement //---------------------------------

	public class Statement : IStStatement, IStGeneratorElement
	{
		#region members

		private string m_stStmt;
		private VarInfoList m_vil = new VarInfoList();

		#endregion

		#region construction

		/// <summary>
		/// Appends ';' when it is missing, so "x := 1" and "x := 1;" both store "x := 1;". A null
		/// string throws on EndsWith.
		/// </summary>
		public Statement(string stmt)
		{
			m_stStmt = stmt;
			if (!m_stStmt.EndsWith(";"))
			{
				m_stStmt += ";";
			}
		}

		public Statement()
		{
			// The parameterless form is the empty statement ';'.
			m_stStmt = ";";
		}

		#endregion

		#region public methods

		public void Generate(IStGeneratorVisitor vis)
		{
			vis.visit((IStStatement)this);
		}

		public string GenerateST()
		{
			return m_stStmt;
		}

		public IEnumerable<VarInfo> GetLocalVars()
		{
			return m_vil;
		}

		/// <summary>
		/// The setter stores the text exactly as given, without the ';' check the constructor
		/// applies.
		/// </summary>
		public string TheStatement
		{
			get { return m_stStmt; }
			set { m_stStmt = value; }
		}

		public void AddVariable(string stName, string stType)
		{
			// Each call records a VAR local of the given name and type, which GetLocalVars then
			// reports.
			VarInfo varInfo = VarInfo.Create();
			varInfo.name = stName;
			varInfo.type = stType;
			varInfo.vartype = Operator.Var;
			m_vil.AddVarInfo(varInfo);
		}

		#endregion
	}

	#endregion class Statement //----------------------------
}
