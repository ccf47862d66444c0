/*
 * Ordered list of ST statements rendered one per line. Assignments added through AddAssignment are
 * also tracked by variable name, so their value can be rewritten in place later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	#region class StatementList //---------------------------------

	public class StatementList : IStStatement, IStGeneratorElement
	{
		#region public methods

		public void Generate(IStGeneratorVisitor vis)
		{
			// Each element is visited separately, so a visitor sees the individual statements
			// rather than one combined text.
			foreach (object statement in m_Statements)
			{
				((IStStatement)statement).Generate(vis);
			}
		}

		public string GenerateST()
		{
			StringBuilder sb = new StringBuilder(200 * m_Statements.Count);
			foreach (IStStatement statement in m_Statements)
			{
				// Every statement is followed by CRLF, so an empty list yields an empty string.
				sb.AppendFormat("{0}\r\n", statement.GenerateST());
			}
			return sb.ToString();
		}

		public IEnumerable<VarInfo> GetLocalVars()
		{
			VarInfoList varInfos = new VarInfoList();
			varInfos.AddVarInfos(m_vil);
			foreach (IStStatement statement in m_Statements)
			{
				varInfos.AddVarInfos(statement.GetLocalVars());
			}
			return varInfos;
		}

		public void AddStatement(string st)
		{
			m_Statements.Add(new Statement(st));
		}

		public void AddStatement(IStStatement stmt)
		{
			m_Statements.Add(stmt);
		}

		public void InsertStatement(string st, int iPos)
		{
			m_Statements.Insert(iPos, new Statement(st));
		}

		public void AddStatement(string st, VisualSourcePosition pos)
		{
			string stStatement = st;
			if (pos != null)
			{
				// A non-null position places its PositionPragma on the line before the statement,
				// separated by "\n".
				stStatement = string.Format("{0}\n{1}", pos.PositionPragma, st);
			}
			AddStatement(stStatement);
		}

		public void AddAssignment(string stVariable, string stValue)
		{
			// Example: ("x","5") stores "x := 5;". A later AddAssignment for the same variable
			// replaces the map entry, so the older statement stays in the list but is no longer
			// tracked.
			Statement statement = new Statement(stVariable + " := " + stValue + ";");
			m_htAssignments[stVariable] = statement;
			m_Statements.Add(statement);
		}

		/// <summary>
		/// For a tracked variable, the existing statement is rewritten and keeps its place in the
		/// list; the rewritten text ends in ";\n". An untracked variable is appended through
		/// AddAssignment instead.
		/// </summary>
		public void SetAssignmentValue(string stVariable, string stValue)
		{
			if (m_htAssignments.ContainsKey(stVariable))
			{
				Statement statement = m_htAssignments[stVariable] as Statement;
				System.Diagnostics.Debug.Assert(statement != null);
				statement.TheStatement = stVariable + " := " + stValue + ";\n";
				return;
			}
			AddAssignment(stVariable, stValue);
		}

		#endregion

		#region members

		private ArrayList m_Statements = new ArrayList();
		private Hashtable m_htAssignments = new Hashtable();
		private VarInfoList m_vil = new VarInfoList();

		#endregion
	}

	#endregion class StatementList //----------------------------
}
