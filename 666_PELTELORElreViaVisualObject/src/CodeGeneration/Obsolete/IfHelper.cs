/*
 * Builds an ST IF statement with optional ELSIF branches and an optional ELSE. Each ELSIF branch
 * is itself an IfHelper that is rendered without its own END_IF.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	#region class IfHelper //---------------------------------

	public class IfHelper : IStStatement, IStGeneratorElement
	{
		#region members

		private IStStatement m_IfStatement;
		private IStStatement m_ElseStatement;
		private string m_stCondition;
		private bool m_bGenerateEndIf = true;
		private ArrayList m_ElseIfStatements = new ArrayList();

		#endregion

		#region public methods

		public string GenerateST()
		{
			StringBuilder sb = new StringBuilder(300);
			// Condition and IfStatements must be set before rendering; GetLocalVars likewise
			// dereferences the if statement.
			System.Diagnostics.Debug.Assert(m_stCondition != null && m_IfStatement != null);
			sb.AppendFormat("IF {0} THEN\r\n", m_stCondition);
			sb.AppendFormat("{0}\r\n", m_IfStatement.GenerateST());
			foreach (IfHelper elseIf in m_ElseIfStatements)
			{
				// This permanently changes the nested helper's flag, so that helper renders
				// without END_IF from then on, even when used on its own.
				elseIf.GenerateEndIf = false;
				// The nested output begins with "IF c THEN", so prefixing "ELS" produces "ELSIF c
				// THEN". Any ELSIF or ELSE of the nested helper is emitted as well.
				sb.AppendFormat("ELS{0}\r\n", elseIf.GenerateST());
			}
			if (m_ElseStatement != null)
			{
				sb.AppendFormat("ELSE\r\n{0}\r\n", m_ElseStatement.GenerateST());
			}
			if (m_bGenerateEndIf)
			{
				sb.Append("END_IF;");
			}
			return sb.ToString();
		}

		public IEnumerable<VarInfo> GetLocalVars()
		{
			// Collects locals from the if branch, then each else-if branch, then the else branch.
			VarInfoList varInfos = new VarInfoList();
			varInfos.AddVarInfos(m_IfStatement.GetLocalVars());
			foreach (IStStatement elseIf in m_ElseIfStatements)
			{
				varInfos.AddVarInfos(elseIf.GetLocalVars());
			}
			if (m_ElseStatement != null)
			{
				varInfos.AddVarInfos(m_ElseStatement.GetLocalVars());
			}
			return varInfos;
		}

		public void Generate(IStGeneratorVisitor vis)
		{
			vis.visit((IStStatement)this);
		}

		public string Condition
		{
			set { m_stCondition = value; }
		}

		public bool GenerateEndIf
		{
			set { m_bGenerateEndIf = value; }
		}

		public IStStatement ElseStatement
		{
			set { m_ElseStatement = value; }
		}

		public IStStatement IfStatements
		{
			set { m_IfStatement = value; }
		}

		public void AddElseIf(IfHelper ifh)
		{
			m_ElseIfStatements.Add(ifh);
		}

		#endregion
	}

	#endregion class IfHelper //----------------------------
}
