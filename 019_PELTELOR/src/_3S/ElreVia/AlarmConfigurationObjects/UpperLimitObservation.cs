using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	[TypeGuid("{C80CF0D0-E3F9-4971-85B2-8D06284AAC37}")]
	[StorageVersion("3.4.3.0")]
	internal sealed class UpperLimitObservation : HysteresisSupportingObservation, IUpperLimitObservation, ISupportsRefactoringRenameOperation, ISupportsRefactoringRemoveOperation, ISupportSimpleCsvExport, ISupportSimpleCsvImport
	{
		#region Constants
		private const string GREATER = ">";
		private const string GREATER_EQUAL = ">=";
		#endregion

		#region Fields
		/// <summary>
		/// Defaults to GreaterThan; the Comparison setter only admits the operators listed in
		/// SupportedOperators.
		/// </summary>
		[DefaultSerialization("Comparison")]
		[StorageVersion("3.4.3.0")]
		[DefaultDuplication]
		private Operator _comparison = Operator.GreaterThan;

		[DefaultSerialization("ExpressionToCompare"), StorageVersion("3.4.3.0"), DefaultDuplication]
		private string _stExpressionToCompare;
		#endregion

		#region IObservationType

		public override string Name
		{
			get { return Strings.UpperLimitObservation_Name; }
		}

		public override string Details
		{
			get
			{
				return GetAlarmCondition(null, EditorPosition.Undefined);
			}
		}

		public override ObservationType Type
		{
			get { return ObservationType.UpperLimit; }
		}

		public override IObservationType NewInstance
		{
			get { return new UpperLimitObservation(); }
		}
		#endregion

		#region IExpressionObservation

		/// <summary>
		/// Only non-empty fields are added, each tagged with its own EditorPosition together with
		/// the row's table position.
		/// </summary>
		public override SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition)
		{
			List<SearchableTextBlock> list = new List<SearchableTextBlock>();

			if (!string.IsNullOrEmpty(_stExpression))
			{
				AlarmConfigurationChildObject.AddSearchableTextBlock(list, _stExpression, EditorPosition.UpperLimitExpression, tablePosition);
			}

			if (!string.IsNullOrEmpty(_stExpressionToCompare))
			{
				AlarmConfigurationChildObject.AddSearchableTextBlock(list, _stExpressionToCompare, EditorPosition.UpperLimitExpressionToCompareWith, tablePosition);
			}

			if (!string.IsNullOrEmpty(_stHysteresis))
			{
				AlarmConfigurationChildObject.AddSearchableTextBlock(list, _stHysteresis, EditorPosition.UpperLimitHysteresis, tablePosition);
			}

			return list.ToArray();
		}

		/// <summary>
		/// Positions that belong to other observations yield an empty string; a known position can
		/// return null when that field was never set.
		/// </summary>
		public override string GetContentString(EditorPosition position)
		{
			string strResult = string.Empty;
			switch (position)
			{
				case EditorPosition.UpperLimitExpression:
					strResult = _stExpression;
					break;
				case EditorPosition.UpperLimitExpressionToCompareWith:
					strResult = _stExpressionToCompare;
					break;
				case EditorPosition.UpperLimitHysteresis:
					strResult = _stHysteresis;
					break;
			}
			return strResult;
		}

		/// <summary>
		/// The offset is relative to the field's own text, not the whole cell. Unknown positions
		/// leave every field unchanged, and the result is always null.
		/// </summary>
		public override IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement, IMetaObject moAlarmGroup)
		{
			switch (position)
			{
				case EditorPosition.UpperLimitExpression:
					AlarmCommon.Replace(ref _stExpression, nPositionOffset, nLength, stReplacement);
					break;
				case EditorPosition.UpperLimitExpressionToCompareWith:
					_stExpressionToCompare = _stExpressionToCompare.Remove(nPositionOffset, nLength);
					_stExpressionToCompare = _stExpressionToCompare.Insert(nPositionOffset, stReplacement);
					break;
				case EditorPosition.UpperLimitHysteresis:
					AlarmCommon.Replace(ref _stHysteresis, nPositionOffset, nLength, stReplacement);
					break;
			}
			return null;
		}

		protected override string GetAlarmCondition(string stMessageGuidPragma, EditorPosition tablePosition)
		{
			CheckIncompleteConfiguration();

			string stTableToItemPragma = GetExpressionPragma(stMessageGuidPragma, tablePosition);
			string stItemToSecondColPragma = GetExpressionToComparePragma(stMessageGuidPragma, tablePosition);

			StringBuilder cond = new StringBuilder();
			cond.Append(stTableToItemPragma).Append(_stExpression);
			if (_comparison != Operator.None)
			{
				cond.Append(" ");
				cond.Append(ComparisonOperator);
				cond.Append(" ").Append(stItemToSecondColPragma).Append(_stExpressionToCompare);
			}
			return cond.ToString();
		}

		public override Operator[] SupportedOperators
		{
			get { return new Operator[] { Operator.GreaterThan, Operator.GreaterEqual }; }
		}
		#endregion

		#region IUpperLimitObservation

		/// <summary>
		/// Throws ArgumentException for anything other than GreaterThan or GreaterEqual and keeps
		/// the old value.
		/// </summary>
		public Operator Comparison
		{
			get { return _comparison; }
			set
			{
				CheckSupportedOperator(value);

				_comparison = value;
			}
		}

		public string ExpressionToCompare
		{
			get { return _stExpressionToCompare; }
			set { _stExpressionToCompare = value; }
		}

		public override string GetLanguageModelContribution(string stMessageGuidPragma, EditorPosition tablePosition)
		{
			return GetAlarmCondition(stMessageGuidPragma, tablePosition);
		}

		/// <summary>
		/// Parsing "a &gt; b" sets Comparison to GreaterThan, Expression to "a" and
		/// ExpressionToCompare to "b" from the operator's two operands. On failure no field changes
		/// and false is returned; the hysteresis is never touched.
		/// </summary>
		public bool DeriveExpression(string stExpression)
		{
			bool bDerivingSucceeded = true;

			IOperatorExpression operatorExpression;
			bDerivingSucceeded = CheckOperatorExpression(stExpression, out operatorExpression);

			if (bDerivingSucceeded)
			{
				_comparison = operatorExpression.Code;
				_stExpression = operatorExpression.Operands[0].ToString();
				_stExpressionToCompare = operatorExpression.Operands[1].ToString();
			}

			return bDerivingSucceeded;
		}

		/// <summary>
		/// Three slots with hysteresis: the base's expression and hysteresis slots plus the
		/// comparison value, which GetHysteresisConsideringExpression reads from slot 2.
		/// </summary>
		public override int RequiredLazyVariables()
		{
			if (!string.IsNullOrEmpty(_stHysteresis))
			{
				return 3;
			}

			return base.RequiredLazyVariables();
		}

		public override string GetHysteresisConsideringExpression(string stMessageGuidPragma, EditorPosition tablePosition)
		{
			return GetHysteresisConsideringExpression(stMessageGuidPragma, tablePosition, null);
		}

		/// <summary>
		/// Returns null when no hysteresis is configured, so callers must fall back to the plain
		/// condition; the completeness check still runs first and can throw.
		/// </summary>
		public override string GetHysteresisConsideringExpression(string stMessageGuidPragma, EditorPosition tablePosition, IList<string> lStLazyVariables)
		{
			CheckIncompleteConfiguration();

			if (string.IsNullOrEmpty(_stHysteresis))
			{
				return null;
			}

			string stTableToItemPragma = GetExpressionPragma(stMessageGuidPragma, tablePosition);
			string stItemToSecondColPragma = GetExpressionToComparePragma(stMessageGuidPragma, tablePosition);
			string stHysteresisPragma = GetHysteresisExpressionPragma(stMessageGuidPragma, tablePosition);

			return GetUpperLimitHysteresisExpression(stTableToItemPragma,
				ComparisonOperator,
				stHysteresisPragma,
				stItemToSecondColPragma,
				_stExpressionToCompare, lStLazyVariables,
				2);
		}

		/// <summary>
		/// Emits one assignment per slot, for example "lv0 := rTemp;", then "lv1 := 10;" and "lv2
		/// := 80;" when hysteresis is set. lStLazyVariables must hold at least
		/// RequiredLazyVariables entries, and slot 0 is always written.
		/// </summary>
		public override string GetLanguageModelAssignLazyVariables(string stMessageGuidPragma, EditorPosition tablePosition, IList<string> lStLazyVariables)
		{
			StringBuilder sbLangMod = new StringBuilder();

			sbLangMod.AppendFormat("{0} := {1}{2};\r\n", lStLazyVariables[0], GetExpressionPragma(stMessageGuidPragma, tablePosition), Expression);

			if (RequiredLazyVariables() > 1)
			{
				sbLangMod.AppendFormat("{0} := {1}{2};\r\n", lStLazyVariables[1], GetHysteresisExpressionPragma(stMessageGuidPragma, tablePosition), Hysteresis);
			}

			if (RequiredLazyVariables() > 2)
			{
				sbLangMod.AppendFormat("{0} := {1}{2};\r\n", lStLazyVariables[2], GetExpressionToComparePragma(stMessageGuidPragma, tablePosition), ExpressionToCompare);
			}

			return sbLangMod.ToString();
		}

		public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
		{
			bool bSuccess = false;

			// Only the low eight bits of the node position pick the field; a position outside the
			// three fields returns false with nothing changed.
			EditorPosition enPosition = (EditorPosition)(node.Position & 0xff);
			switch (enPosition)
			{
				case EditorPosition.UpperLimitExpression:
					_stExpression = AlarmCommon.Replace(_stExpression, renameOperation, node);
					bSuccess = true;
					break;
				case EditorPosition.UpperLimitExpressionToCompareWith:
					_stExpressionToCompare = AlarmCommon.Replace(_stExpressionToCompare, renameOperation, node);
					bSuccess = true;
					break;
				case EditorPosition.UpperLimitHysteresis:
					_stHysteresis = AlarmCommon.Replace(_stHysteresis, renameOperation, node);
					bSuccess = true;
					break;
			}

			return bSuccess;
		}

		/// <summary>
		/// This column-based overload performs no rename and reports false.
		/// </summary>
		public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, byte byCol)
		{
			return false;
		}

		/// <summary>
		/// Removal is handled as a text refactoring of the affected field; this observation never
		/// asks to be deleted itself.
		/// </summary>
		public bool Remove(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, PELTELOR.ElreVia.Refactoring.ICrossRefCollection crossReferences,
			Guid objectGuid, PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode node,
			out bool bDeleteObject)
		{
			bDeleteObject = false;
			return Refactor(refactoringHelper3, refactoringEvent, crossReferences, objectGuid, node);
		}

		/// <summary>
		/// Empty fields are skipped and reported as not refactored. Otherwise the helper edits the
		/// field in place through the ref argument and receives the full, unmasked node position.
		/// </summary>
		public bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, PELTELOR.ElreVia.Refactoring.ICrossRefCollection crossReferences, Guid objectGuid, PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode node)
		{
			bool bRefactoringPerformed = false;

			long nPosition = node.Position;
			EditorPosition enPosition = (EditorPosition)(nPosition & 0xff);

			switch (enPosition)
			{
				case EditorPosition.UpperLimitExpression:
					if (string.IsNullOrEmpty(_stExpression))
					{
						break;
					}

					bRefactoringPerformed = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, nPosition, ref _stExpression);
					break;
				case EditorPosition.UpperLimitExpressionToCompareWith:
					if (string.IsNullOrEmpty(_stExpressionToCompare))
					{
						break;
					}

					bRefactoringPerformed = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, nPosition, ref _stExpressionToCompare);
					break;
				case EditorPosition.UpperLimitHysteresis:
					if (string.IsNullOrEmpty(_stHysteresis))
					{
						break;
					}

					bRefactoringPerformed = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, nPosition, ref _stHysteresis);
					break;
			}
			return bRefactoringPerformed;
		}

		/// <summary>
		/// Writes expression, operator symbol, comparison value and hysteresis in that order. It
		/// then appends one delimiter for each column from the returned index up to iCountColumns,
		/// so every row reaches the same width. Any operator other than GreaterThan is written as
		/// "&gt;=".
		/// </summary>
		public string GetCsvSnippet(string stDelimiter, int iCountColumns)
		{
			StringBuilder csvsnippet = new StringBuilder();
			int iColumn = 0;
			iColumn = AlarmCommon.AppendToStringBuilder(csvsnippet, _stExpression, iColumn, stDelimiter);
			iColumn = AlarmCommon.AppendToStringBuilder(csvsnippet, _comparison == Operator.GreaterThan ? ">" : GREATER_EQUAL, iColumn, stDelimiter);
			iColumn = AlarmCommon.AppendToStringBuilder(csvsnippet, _stExpressionToCompare, iColumn, stDelimiter);
			iColumn = AlarmCommon.AppendToStringBuilder(csvsnippet, _stHysteresis, iColumn);

			for (int i = iColumn; i < iCountColumns; i++)
			{
				csvsnippet.Append(stDelimiter);
			}
			return csvsnippet.ToString();
		}

		/// <summary>
		/// Reads the cells in the order GetCsvSnippet writes them. Fewer than four cells gives an
		/// error, but the cells present are still applied. An unknown operator symbol is reported
		/// and leaves Comparison unchanged. Returns null rather than an empty collection when
		/// nothing was reported.
		/// </summary>
		public ICollection<IMessage> FillFromCsv(string[] stCsvData, int iRow, int iColumn)
		{
			List<IMessage> lstErrors = new List<IMessage>();

			CheckRequiredColumnsAvailable(stCsvData, lstErrors, iRow, iColumn, 4);

			int iSourceIndex = 0;
			if (iSourceIndex < stCsvData.Length)
			{
				_stExpression = stCsvData[iSourceIndex];
				iSourceIndex++;
			}

			if (iSourceIndex < stCsvData.Length)
			{
				if (">".Equals(stCsvData[iSourceIndex]))
				{
					_comparison = Operator.GreaterThan;
				}
				else if (GREATER_EQUAL.Equals(stCsvData[iSourceIndex]))
				{
					_comparison = Operator.GreaterEqual;
				}
				else
				{
					String stAllowedOperators = string.Format("{0}, {1}", ">", GREATER_EQUAL);
					string stMessage = string.Format(Strings.ImportUnknownComparisonOperator_Error, stCsvData[iSourceIndex], stAllowedOperators);
					lstErrors.Add(new AlarmImportMessage(stMessage, Severity.Error, iRow, iColumn, iSourceIndex));
				}
				iSourceIndex++;
			}

			if (iSourceIndex < stCsvData.Length)
			{
				_stExpressionToCompare = stCsvData[iSourceIndex];
				iSourceIndex++;
			}

			if (iSourceIndex < stCsvData.Length)
			{
				_stHysteresis = stCsvData[iSourceIndex];
				iSourceIndex++;
			}

			// Any non-empty cell after the hysteresis becomes a warning.
			CheckForUnusedDetailColumns(stCsvData, lstErrors, iRow, iColumn, iSourceIndex);

			return lstErrors.Count == 0 ? null : lstErrors;
		}

		/// <summary>
		/// Final order is expression, hysteresis, then the comparison value, also as a numeric
		/// literal kind.
		/// </summary>
		public override ICollection<string> DetermineExpressions()
		{
			List<string> lstExpressions = new List<string>();

			lstExpressions.AddRange(base.DetermineExpressions());

			CodeGeneration.Utils.AddExpression(lstExpressions, _stExpressionToCompare, EKindOfLiteral.Numeric);

			return lstExpressions;
		}
		#endregion

		#region Helpers

		private string GetExpressionPragma(string stMessageGuidPragma, EditorPosition tablePosition)
		{
			if (string.IsNullOrEmpty(stMessageGuidPragma))
			{
				return string.Empty;
			}

			long nPosition = (long)EditorPosition.UpperLimitExpression | (long)tablePosition;
			return CodeGeneration.Utils.GetErrorPositionPragma(stMessageGuidPragma, nPosition);
		}

		private string GetExpressionToComparePragma(string stMessageGuidPragma, EditorPosition tablePosition)
		{
			if (string.IsNullOrEmpty(stMessageGuidPragma))
			{
				return string.Empty;
			}

			long nPosition = (long)EditorPosition.UpperLimitExpressionToCompareWith | (long)tablePosition;
			return CodeGeneration.Utils.GetErrorPositionPragma(stMessageGuidPragma, nPosition);
		}

		private string GetHysteresisExpressionPragma(string stMessageGuidPragma, EditorPosition tablePosition)
		{
			if (string.IsNullOrEmpty(stMessageGuidPragma))
			{
				return string.Empty;
			}

			long nPosition = (long)EditorPosition.UpperLimitHysteresis | (long)tablePosition;
			return CodeGeneration.Utils.GetErrorPositionPragma(stMessageGuidPragma, nPosition);
		}

		/// <summary>
		/// Maps Comparison to its symbol; Operator.None or any other value yields an empty string.
		/// </summary>
		private string ComparisonOperator
		{
			get
			{
				string strOperator = string.Empty;
				switch (_comparison)
				{
					case Operator.GreaterThan:
						strOperator = GREATER;
						break;
					case Operator.GreaterEqual:
						strOperator = GREATER_EQUAL;
						break;
				}

				return strOperator;
			}
		}

		/// <summary>
		/// Expression is checked before ExpressionToCompare, so when both are empty the exception
		/// names the expression field. Hysteresis is optional and not checked.
		/// </summary>
		private void CheckIncompleteConfiguration()
		{
			if (string.IsNullOrEmpty(_stExpression))
			{
				throw new IncompleteConfigurationException(this, EditorPosition.UpperLimitExpression);
			}

			if (string.IsNullOrEmpty(_stExpressionToCompare))
			{
				throw new IncompleteConfigurationException(this, EditorPosition.UpperLimitExpressionToCompareWith);
			}
		}
		#endregion
	}
}
