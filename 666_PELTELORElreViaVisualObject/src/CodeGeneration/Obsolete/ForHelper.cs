/*
 * Builds an ST FOR loop from a start assignment, a stop expression, an optional step expression
 * and one controlled statement. It also reports the loop variable as a local so it can be
 * declared.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	#region class ForHelper //---------------------------------

	public class ForHelper : IStStatement, IStGeneratorElement
	{
		#region members

		private string m_stStartExpression;
		private string m_stStopExpression;
		private string m_stStepExpression;
		private IStStatement m_ControlledStatements;
		private VarInfo m_Var;

		#endregion

		#region public methods

		public void Generate(IStGeneratorVisitor vis)
		{
			vis.visit((IStStatement)this);
		}

		public string GenerateST()
		{
			// Example: SetStartExpression("i","INT","0"), StopExpression "9" and StepExpression
			// "2" yield "FOR  i := 0  TO 9  BY 2 DO", CRLF, the body, CRLF, "END_FOR;". The
			// doubled spaces come from the padding in the start expression.
			StringBuilder sb = new StringBuilder(500);
			System.Diagnostics.Debug.Assert(m_stStartExpression != null && m_stStopExpression != null);
			sb.AppendFormat("FOR {0} TO {1} ", m_stStartExpression, m_stStopExpression);
			if (m_stStepExpression != null)
			{
				sb.AppendFormat(" BY {0}", m_stStepExpression);
			}
			sb.Append(" DO\r\n");
			string stControlled = null;
			if (m_ControlledStatements != null)
			{
				stControlled = m_ControlledStatements.GenerateST();
			}
			// A missing or empty body is replaced by the empty statement ';' so the loop text
			// stays complete.
			if (stControlled == null || stControlled.Length == 0)
			{
				stControlled = ";";
			}
			sb.AppendFormat("{0}\r\n", stControlled);
			sb.Append("END_FOR;");
			return sb.ToString();
		}

		/// <summary>
		/// Returns the body's locals first, then the loop variable. SetStartExpression must have
		/// run before this, since it is what creates m_Var; RunVar depends on it too.
		/// </summary>
		public IEnumerable<VarInfo> GetLocalVars()
		{
			VarInfoList varInfos = new VarInfoList();
			if (m_ControlledStatements != null)
			{
				varInfos.AddVarInfos(m_ControlledStatements.GetLocalVars());
			}
			varInfos.AddVarInfo(m_Var);
			return varInfos;
		}

		public void SetStartExpression(string stVar, string stType, string stValue)
		{
			// Besides the start text, this defines the loop variable as a VAR local with the given
			// type.
			m_stStartExpression = string.Format(" {0} := {1} ", stVar, stValue);
			m_Var = VarInfo.Create();
			m_Var.name = stVar;
			m_Var.type = stType;
			m_Var.vartype = Operator.Var;
		}

		public string StopExpression
		{
			set { m_stStopExpression = value; }
		}

		public string StepExpression
		{
			set { m_stStepExpression = value; }
		}

		public void SetControlledStatement(IStStatement stmt)
		{
			m_ControlledStatements = stmt;
		}

		public string RunVar
		{
			get { return m_Var.name; }
		}

		/// <summary>
		/// The copy takes the three expressions and the loop variable but no controlled statement.
		/// Without a later SetControlledStatement it renders with a ';' body.
		/// </summary>
		public ForHelper Duplicate()
		{
			return new ForHelper
			{
				m_stStartExpression = m_stStartExpression,
				m_stStepExpression = m_stStepExpression,
				m_stStopExpression = m_stStopExpression,
				m_Var = m_Var
			};
		}

		#endregion
	}

	#endregion class ForHelper //----------------------------
}
