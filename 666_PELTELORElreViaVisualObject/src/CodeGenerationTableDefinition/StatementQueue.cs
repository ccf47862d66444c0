/*
 * Queues generated statement text for table columns and expands it into per-row code. Each dequeue
 * first rewrites the @@ column prefix and the ].Template suffix into an mTempElemsSimple array
 * access with a ROWINDEX placeholder. GetNextStatements copies one statement per visible row and
 * fills the ROWINDEX, INDEX and $ROWCONST$ tokens for that row. GetNextStatement with a delegate
 * fills the same tokens with loop variable names instead, and GetTemplateStatements drains the
 * queue into template strings. SetCountVisibleRows must be called before GetNextStatements,
 * because the row count starts at 0.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition
{
	internal sealed class StatementQueue : Queue<string>
	{
		internal static readonly string DUMMY_ELEMENT_NAME = "@@";
		/// <summary>
		/// Paired by position with REPLACE_WITH, so @@.Columns.Column^[2].Template.x := 1 becomes
		/// mTempElemsSimple2[ROWINDEX].x := 1.
		/// </summary>
		internal static readonly string[] SEARCH_FOR = { DUMMY_ELEMENT_NAME + ".Columns.Column^[", "].Template" };
        static readonly string[] REPLACE_WITH = { "mTempElemsSimple", "[ROWINDEX]" };
		internal static readonly string INDEX_SUBSTRING = "INDEX";
		internal static readonly string ROWCONST_SUBSTRING = "$ROWCONST$";
		private static readonly string ROWINDEX_SUBSTRING = "ROWINDEX";
		private readonly PositionProvider _positionProvider = new PositionProvider();
		private int _iCountVisibleRows;

		private string GetNextStatement()
        {
			return GetNextStatement(SEARCH_FOR, REPLACE_WITH);
		}		

		/// <summary>
		/// Returns null when either array is missing, when replaceWith is shorter than searchFor,
		/// or when the queue is empty. Replacements run in array order, and extra replaceWith
		/// entries are ignored.
		/// </summary>
		private string GetNextStatement(string[] searchFor, string[] replaceWith)
        {
			string stStatement = null;
			if (searchFor == null || replaceWith == null || replaceWith.Length < searchFor.Length)
            {
				return null;
			}
			if (Count > 0)
            {
				stStatement = Dequeue();
				for (int i = 0; i < searchFor.Length; i++)
					stStatement = stStatement.Replace(searchFor[i], replaceWith[i]);
				// append a ';' if necessary for expressions
				if(!stStatement.EndsWith(";"))
                {
					StringBuilder sb = new StringBuilder();
					sb.Append(stStatement).Append(";");
					stStatement = sb.ToString();
				}
			}
			return stStatement;
		}

        /// <summary>
        /// When GE_V35_6 is set the row expression is the local iCurrArrayIndex; otherwise row 2
        /// yields (pTable^.m_iFirstRowIndex + pTable^.m_iFirstVisibleRow + 2).
        /// </summary>
        private string GetRowconstReplacement(int iCurrRowIndex)
        {
            if(CompilerVersions.GE_V35_6)
                return "iCurrArrayIndex";
            StringBuilder sbRowconst = new StringBuilder();
            sbRowconst.Append("(pTable^.m_iFirstRowIndex + pTable^.m_iFirstVisibleRow + ").Append(iCurrRowIndex).Append(")");
		    return sbRowconst.ToString();
		}

		/// <summary>
		/// This is the same sum without parentheses: without GE_V35_6, x[INDEX] for row 2 becomes
		/// x[pTable^.m_iFirstRowIndex + pTable^.m_iFirstVisibleRow + 2].
		/// </summary>
		private string GetIndexReplacement(int iCurrRowIndex)
		{
            if (CompilerVersions.GE_V35_6)
                return "iCurrArrayIndex";
		    StringBuilder sbIndex = new StringBuilder();
			sbIndex.Append("pTable^.m_iFirstRowIndex + pTable^.m_iFirstVisibleRow + ").Append(iCurrRowIndex);
		    return sbIndex.ToString();
		}

		/// <summary>
		/// Returns the bare row number, so mTempElemsSimple2[ROWINDEX] for row 1 becomes
		/// mTempElemsSimple2[1].
		/// </summary>
		private string GetRowIndexReplacement(int iCurrRowIndex)
		{
			StringBuilder sbRowIndex = new StringBuilder();
			sbRowIndex.Append(iCurrRowIndex);
		    return sbRowIndex.ToString();
		}

		internal void SetSourcePosition(VisualSourcePosition position)
		{
			_positionProvider.SetSourcePosition(position);
		}

		internal string GetPositionPragma(ITypeNode node)
		{
			return _positionProvider.GetPositionPragma(node);
		}

		internal string GetPositionPragmaForUnitConversion(ITypeNode node)
		{
			return _positionProvider.GetPositionPragmaForUnitConversion(node);
		}

		internal void SetCountVisibleRows(int iCountVisibleRows)
		{
			_iCountVisibleRows = iCountVisibleRows;
		}

		internal string[] GetNextStatements(ITableComplexElementDelegate tableComplexElementDelegate)
		{
			// The statement is dequeued even when the row count is 0; it is then consumed and an
			// empty array is returned. A null result means the queue was empty.
			string stOrigStatement = GetNextStatement();
			string[] stNewStatements = null;
			string rowconstReplacement = null;
			string indexReplacement = null;
			string rowindexReplacement = null;
			if (stOrigStatement != null)
			{
                //too long in the case of COUNT = 100 and many elements in the list
                //         AND (pTable^.m_iFirstRowIndex + pTable^.m_iFirstVisibleRow + row) >= pTable^.m_iFirstRowIndex
                //         AND (pTable^.m_iFirstRowIndex + pTable^.m_iFirstVisibleRow + row) <= iUpperArrayBound then
				//				mTempElemsSimple^[(pTable^.m_iFirstRowIndex + pTable^.m_iFirstVisibleRow + 0)].m_layoutGroup.Visible = INT_TO_BOOL((pTable^.m_iFirstRowIndex + pTable^.m_iFirstVisibleRow + 0) MOD 3 = 0); mTempElemsSimple^[(pTable^.m_iFirstRowIndex + pTable^.m_iFirstVisibleRow + 1)].m_layoutGroup.Visible = INT_TO_BOOL((pTable^.m_iFirstRowIndex + pTable^.m_iFirstVisibleRow + 1) MOD 3 = 0); mTempElemsSimple^[(pTable^.m_iFirstRowIndex + pTable^.m_iFirstVisibleRow + 2)].m_layoutGroup.Visible = INT_TO_BOOL((pTable^.m_iFirstRowIndex + pTable^.m_iFirstVisibleRow + 2) MOD 3 = 0);
                //Therefore we replace the rowconst pragma with an local variable
				stNewStatements = new string[_iCountVisibleRows];
				for (int row = 0; row < _iCountVisibleRows; row++)
				{
					rowconstReplacement = GetRowconstReplacement(row);
					indexReplacement = GetIndexReplacement(row);
					rowindexReplacement = GetRowIndexReplacement(row);
                    // ROWINDEX must be replaced before INDEX because ROWINDEX contains INDEX; in
                    // the other order ROWINDEX would turn into ROW followed by the index
                    // expression.
                    if (CompilerVersions.GE_V33_1_10)
                    {
				        //the generator visuCodeGen has problems handling pragma parantheses correctly
	                    string newStatement =
                            tableComplexElementDelegate.ReplaceTokenInString(
                                tableComplexElementDelegate.ReplaceTokenInString(
                                    tableComplexElementDelegate.ReplaceTokenInString(stOrigStatement,
	                                    ROWINDEX_SUBSTRING,
	                                    rowindexReplacement), INDEX_SUBSTRING, indexReplacement), ROWCONST_SUBSTRING,
	                            rowconstReplacement);
                        stNewStatements[row] = newStatement;
				    } else {
                        // This path replaces ROWINDEX and INDEX only where a ] follows them, so
                        // other occurrences of those words stay as they are.
                        stNewStatements[row] = stOrigStatement.Replace(ROWINDEX_SUBSTRING + "]", rowindexReplacement + "]");
                        stNewStatements[row] = stNewStatements[row].Replace(INDEX_SUBSTRING + "]", indexReplacement + "]");
                        stNewStatements[row] = stNewStatements[row].Replace(ROWCONST_SUBSTRING, rowconstReplacement);
				    }
                }
			}
			return stNewStatements;
		}

        /// <summary>
        /// For code that runs inside a loop: ROWINDEX becomes i, and both INDEX and $ROWCONST$
        /// become iCurrArrayIndex. Returns an empty string, not null, when nothing could be
        /// dequeued.
        /// </summary>
        internal string GetNextStatement(string[] searchFor, string[] replaceWith, ITableComplexElementDelegate tableComplexElementDelegate)
		{
            string stOrigStatement = GetNextStatement(searchFor, replaceWith);
			string stNewStatements = string.Empty;
			if (stOrigStatement != null)
			{
				//"i" must be defined in var block of the containing structure
				stNewStatements = tableComplexElementDelegate.ReplaceTokenInString(stOrigStatement, ROWINDEX_SUBSTRING, "i");
				stNewStatements = tableComplexElementDelegate.ReplaceTokenInString(stNewStatements, INDEX_SUBSTRING, "iCurrArrayIndex");
                stNewStatements = tableComplexElementDelegate.ReplaceTokenInString(stNewStatements, ROWCONST_SUBSTRING, "iCurrArrayIndex");
			}
			return stNewStatements;
		}

		/// <summary>
		/// Drains the whole queue and keeps only statements that contain Template before rewriting;
		/// all others are discarded. For example, @@.Columns.Column^[0].Template.Text becomes
		/// mTempElemsSimple0[{0}].Text, with {0} where ROWINDEX stood.
		/// </summary>
		internal string[] GetTemplateStatements()
		{
			List<string> lstTemplateStatements = new List<string>();
			string stTemplateStatement = null;
			while (Count > 0)
			{
				// Unlike GetNextStatement, this method appends no semicolon.
				stTemplateStatement = Dequeue();
				if (stTemplateStatement.IndexOf("Template") >= 0)
				{
					for (int i = 0; i < SEARCH_FOR.Length; i++)
						stTemplateStatement = stTemplateStatement.Replace(SEARCH_FOR[i], REPLACE_WITH[i]);
					stTemplateStatement = stTemplateStatement.Replace("ROWINDEX", "{0}");
					lstTemplateStatements.Add(stTemplateStatement);
				}
			}
			string[] arrTemplateStatements = null;
			// Returns null, not an empty array, when no template statement was found.
			if (lstTemplateStatements.Count > 0)
			{
				arrTemplateStatements = new string[lstTemplateStatements.Count];
				for (int i = 0; i < lstTemplateStatements.Count; i++)
					arrTemplateStatements[i] = lstTemplateStatements[i];
			}
			return arrTemplateStatements;
		}
	}
}
