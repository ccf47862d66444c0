using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Parser;

using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	internal abstract class AreaObservation : HysteresisSupportingObservation,
		IExpressionObservation3, IConfigurable, ISupportSimpleCsvExport,
		ISupportSimpleCsvImport
	{
		public abstract override string GetLanguageModelContribution(
			string stMessageGuidPragma, EditorPosition tablePosition);
		public abstract string GetLanguageModelContribution(
			string stMessageGuidPragma, EditorPosition tablePosition,
			IList<string> lStLazyVariables);
		protected abstract EditorPosition ExpressionPosition { get; }
		protected abstract EditorPosition LowerBoundExpressionPosition
		{ get; }
		protected abstract EditorPosition UpperBoundExpressionPosition
		{ get; }
		protected abstract EditorPosition HysteresisExpressionPosition
		{ get; }

		public override string Details
		{
			get
			{
				return GetAlarmCondition(null, 0);
			}
		}

		protected override string GetAlarmCondition(
			string stMessageGuidPragma, EditorPosition tablePosition)
		{
			return GetAlarmCondition(
				stMessageGuidPragma, tablePosition, null);
		}
		protected string GetAlarmCondition(
			string stMessageGuidPragma, EditorPosition tablePosition,
			IList<string> lStLazyVariables)
		{
			// Must run first: it throws for an empty expression or bound, so past this point both
			// bounds are set and the " AND" branch below is always taken.
			CheckIncompleteConfiguration();
			string stExpressionPragma = GetExpressionPragma(
				stMessageGuidPragma, tablePosition);
			string stLowerBoundExpressionPragma = GetLowerBoundExpressionPragma(
				stMessageGuidPragma, tablePosition);
			string stUpperBoundExpressionPragma = GetUpperBoundExpressionPragma(
				stMessageGuidPragma, tablePosition);
			StringBuilder sb = new StringBuilder();
			if (!string.IsNullOrEmpty(_stLowerBound))
			{
				this.AppendLowerBound(sb,
					stLowerBoundExpressionPragma, stExpressionPragma,
					(lStLazyVariables != null) && (0 < lStLazyVariables.Count) ?
						lStLazyVariables[0] : null);
			}
			if (!string.IsNullOrEmpty(_stLowerBound) &&
				!string.IsNullOrEmpty(_stUpperBound))
			{
				sb.Append(" AND");
			}
			if (!string.IsNullOrEmpty(_stUpperBound))
			{
				this.AppendUpperBound(sb,
					stExpressionPragma, stUpperBoundExpressionPragma,
					(lStLazyVariables != null) && (0 < lStLazyVariables.Count) ?
						lStLazyVariables[0] : null);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Only the two "less" operators are allowed, so an area is always written in ascending
		/// order as lower bound, expression, upper bound. A new array is returned on each call.
		/// </summary>
		public override Operator[] SupportedOperators
		{
			get
			{
				return new Operator[]
				{
					Operator.Less,
					Operator.LessEqual
				};
			}
		}

		/// <summary>
		/// Accepts text only of the form "A op1 B AND B op2 C", where both operators pass
		/// CheckSupportedOperator and the two B operands match as text. For "10 &lt;= x AND x &lt;
		/// 20" it sets LowerBound "10", expression "x" and UpperBound "20", with LessEqual and
		/// Less. If any check fails it returns false and leaves every field unchanged.
		/// </summary>
		public bool DeriveExpression(string stExpression)
		{
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(
				stExpression, false, false, false, false);
			IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(
				scanner) as IParser2;
			IExpression expression = parser.ParseExpression();
			bool bResult = expression != null;
			IOperatorExpression operatorExpr1 = null;
			if (bResult)
			{
				operatorExpr1 = expression as IOperatorExpression;
				bResult = operatorExpr1 != null;
			}
			if (bResult)
			{
				bResult = Operator.LogicalAnd == operatorExpr1.Code;
			}
			IOperatorExpression operatorExpr2 = null;
			IOperatorExpression operatorExpr3 = null;
			if (bResult)
			{
				operatorExpr2 = operatorExpr1.Operands[0] as IOperatorExpression;
				operatorExpr3 = operatorExpr1.Operands[1] as IOperatorExpression;
				bResult = (operatorExpr2 != null) && (operatorExpr3 != null);
			}
			if (bResult)
			{
				// CheckSupportedOperator reports an unsupported operator with an
				// ArgumentException, which here just means the text is not an area condition.
				try
				{
					this.CheckSupportedOperator(operatorExpr2.Code);
					this.CheckSupportedOperator(operatorExpr3.Code);
				}
				catch (ArgumentException)
				{
					bResult = false;
				}
			}
			if (bResult)
			{
				// Comparing the rendered operand text ties both comparisons to the same
				// expression, and the comparison ignores case, so "x" and "X" count as equal.
				bResult = operatorExpr2.Operands[1].ToString().Equals(
					operatorExpr3.Operands[0].ToString(),
					StringComparison.OrdinalIgnoreCase);
			}
			if (bResult)
			{
				_comparisonLowerBound = operatorExpr2.Code;
				_comparisonUpperBound = operatorExpr3.Code;
				_stExpression = operatorExpr2.Operands[1].ToString();
				_stLowerBound = operatorExpr2.Operands[0].ToString();
				_stUpperBound = operatorExpr3.Operands[1].ToString();
			}
			return bResult;
		}

		/// <summary>
		/// Hysteresis needs a second lazy variable, while GetAlarmCondition itself reads only the
		/// first entry.
		/// </summary>
		public override int RequiredLazyVariables()
		{
			if (!string.IsNullOrEmpty(_stHysteresis))
			{
				return 2;
			}
			return 1;
		}

		public Operator ComparisonLowerBound
		{
			get
			{
				return _comparisonLowerBound;
			}
			set
			{
				// The operator setters reject anything CheckSupportedOperator does not allow,
				// whereas the bound setters accept any string, including null or empty.
				CheckSupportedOperator(value);
				_comparisonLowerBound = value;
			}
		}

		public string LowerBound
		{
			get
			{
				return _stLowerBound;
			}
			set
			{
				_stLowerBound = value;
			}
		}

		public Operator ComparisonUpperBound
		{
			get
			{
				return _comparisonUpperBound;
			}
			set
			{
				CheckSupportedOperator(value);
				_comparisonUpperBound = value;
			}
		}

		public string UpperBound
		{
			get
			{
				return _stUpperBound;
			}
			set
			{
				_stUpperBound = value;
			}
		}

		/// <summary>
		/// Writes six cells in the order expression, lower operator, lower bound, upper operator,
		/// upper bound, hysteresis, the same order FillFromCsv reads back. Any operator other than
		/// Less is written as "&lt;=". The count returned by each append feeds the next call and
		/// finally the loop that pads with delimiters up to iCountColumns.
		/// </summary>
		public string GetCsvSnippet(string stDelimiter, int iCountColumns)
		{
			StringBuilder sb = new StringBuilder();
			int iCountWritten = 0;
			// expression
			iCountWritten = AlarmCommon.AppendToStringBuilder(
				sb, _stExpression, iCountWritten, stDelimiter);
			// lower bound comparison operator
			iCountWritten = AlarmCommon.AppendToStringBuilder(
				sb, (Operator.Less == _comparisonLowerBound ?
					LESS : LESS_EQUAL), iCountWritten, stDelimiter);
			// lower bound
			iCountWritten = AlarmCommon.AppendToStringBuilder(
				sb, _stLowerBound, iCountWritten, stDelimiter);
			// upper bound comparison operator
			iCountWritten = AlarmCommon.AppendToStringBuilder(
				sb, (Operator.Less == _comparisonUpperBound ?
					LESS : LESS_EQUAL), iCountWritten, stDelimiter);
			// upper bound
			iCountWritten = AlarmCommon.AppendToStringBuilder(
				sb, _stUpperBound, iCountWritten, stDelimiter);
			// hysteresis
			iCountWritten = AlarmCommon.AppendToStringBuilder(
				sb, _stHysteresis, iCountWritten);
			// end delimiters
			for (int i = iCountWritten; i < iCountColumns; i++)
			{
				sb.Append(stDelimiter);
			}
			return sb.ToString();
		}
		/// <summary>
		/// Reads the cells in export order and stops at the end of the array, so a short row leaves
		/// the later fields unchanged. CheckRequiredColumnsAvailable is told that six columns are
		/// expected, and messages carry iColumn plus the cell index. Returns null when no message
		/// was collected, otherwise the list.
		/// </summary>
		public ICollection<IMessage> FillFromCsv(
			string[] stCsvData, int iRow, int iColumn)
		{
			List<IMessage> lstErrors = new List<IMessage>();
			CheckRequiredColumnsAvailable(stCsvData, lstErrors, iRow, iColumn,
				6);
			int iCurIndex = 0;
			// expression
			if (iCurIndex < stCsvData.Length)
			{
				_stExpression = stCsvData[iCurIndex];
				iCurIndex++;
			}
			// lower bound comparison operator
			if (iCurIndex < stCsvData.Length)
			{
				// Unrecognised operator text records an error and sets Less.
				_comparisonLowerBound = DetermineComparisonOperator(
					stCsvData[iCurIndex], lstErrors, iRow, iColumn + iCurIndex);
				iCurIndex++;
			}
			// lower bound
			if (iCurIndex < stCsvData.Length)
			{
				_stLowerBound = stCsvData[iCurIndex];
				iCurIndex++;
			}
			// upper bound comparison operator
			if (iCurIndex < stCsvData.Length)
			{
				_comparisonUpperBound = DetermineComparisonOperator(
					stCsvData[iCurIndex], lstErrors, iRow, iColumn + iCurIndex);
				iCurIndex++;
			}
			// upper bound
			if (iCurIndex < stCsvData.Length)
			{
				_stUpperBound = stCsvData[iCurIndex];
				iCurIndex++;
			}
			// hysteresis
			if (iCurIndex < stCsvData.Length)
			{
				_stHysteresis = stCsvData[iCurIndex];
				iCurIndex++;
			}
			// Reports any cells beyond the six read here.
			CheckForUnusedDetailColumns(
				stCsvData, lstErrors, iRow, iColumn, iCurIndex);
			if (0 == lstErrors.Count)
			{
				return null;
			}
			else
			{
				return lstErrors;
			}
		}

		/// <summary>
		/// Adds both bounds as numeric literals after the base class expressions.
		/// </summary>
		public override ICollection<string> DetermineExpressions()
		{
			List<string> lstExpr = new List<string>();
			lstExpr.AddRange(base.DetermineExpressions());
			CodeGeneration.Utils.AddExpression(lstExpr, _stLowerBound, EKindOfLiteral.Numeric);
			CodeGeneration.Utils.AddExpression(lstExpr, _stUpperBound, EKindOfLiteral.Numeric);
			return lstExpr;
		}

		private void AppendLowerBound(
			StringBuilder sb, string stExpressionPragma,
			string stLowerBoundExpressionPragma, string stLazyVariable = null)
		{
			if (!string.IsNullOrEmpty(_stLowerBound))
			{
				sb.Append(stExpressionPragma).Append(_stLowerBound).Append(" ");
				sb.Append(GetLowerBoundComparisonOperator(false));
				sb.Append(stLowerBoundExpressionPragma).Append(
					stLazyVariable != null ? stLazyVariable : _stExpression);
			}
		}
		/// <summary>
		/// The separating space is added only when text is already present, so it follows the "
		/// AND" written by GetAlarmCondition.
		/// </summary>
		private void AppendUpperBound(
			StringBuilder sb, string stExpressionPragma,
			string stUpperBoundExpressionPragma, string stLazyVariable = null)
		{
			if (!string.IsNullOrEmpty(_stUpperBound))
			{
				if (0 < sb.Length)
				{
					sb.Append(" ");
				}
				sb.Append(stExpressionPragma).Append(
					stLazyVariable != null ? stLazyVariable : _stExpression).Append(" ");
				sb.Append(GetUpperBoundComparisonOperator(false));
				sb.Append(stUpperBoundExpressionPragma).Append(_stUpperBound);
			}
		}

		protected string GetExpressionPragma(string stMessageGuidPragma,
			EditorPosition tablePosition)
		{
			return (string.IsNullOrEmpty(stMessageGuidPragma)) ? string.Empty :
				CodeGeneration.Utils.GetErrorPositionPragma(
					stMessageGuidPragma,
					(long)(this.ExpressionPosition | tablePosition));
		}
		protected string GetLowerBoundExpressionPragma(string stMessageGuidPragma,
			EditorPosition tablePosition)
		{
			return (string.IsNullOrEmpty(stMessageGuidPragma)) ? string.Empty :
				CodeGeneration.Utils.GetErrorPositionPragma(
					stMessageGuidPragma,
					(long)(this.LowerBoundExpressionPosition | tablePosition));
		}
		protected string GetUpperBoundExpressionPragma(string stMessageGuidPragma,
			EditorPosition tablePosition)
		{
			return (string.IsNullOrEmpty(stMessageGuidPragma)) ? string.Empty :
				CodeGeneration.Utils.GetErrorPositionPragma(
					stMessageGuidPragma,
					(long)(this.UpperBoundExpressionPosition | tablePosition));
		}
		protected string GetHysteresisExpressionPragma(string stMessageGuidPragma,
			EditorPosition tablePosition)
		{
			return (string.IsNullOrEmpty(stMessageGuidPragma)) ? string.Empty :
				CodeGeneration.Utils.GetErrorPositionPragma(
					stMessageGuidPragma,
					(long)(this.HysteresisExpressionPosition | tablePosition));
		}

		/// <summary>
		/// Checks the expression, then the lower bound, then the upper bound, and throws for the
		/// first empty one, so the exception points at that part's editor position.
		/// </summary>
		protected void CheckIncompleteConfiguration()
		{
			// expression
			if (string.IsNullOrEmpty(_stExpression))
			{
				throw new IncompleteConfigurationException(this, ExpressionPosition);
			}
			// lower bound
			if (string.IsNullOrEmpty(_stLowerBound))
			{
				throw new IncompleteConfigurationException(
					this, LowerBoundExpressionPosition);
			}
			// upper bound
			if (string.IsNullOrEmpty(_stUpperBound))
			{
				throw new IncompleteConfigurationException(
					this, UpperBoundExpressionPosition);
			}
		}

		/// <summary>
		/// bInverse gives the mirrored symbol, for the same relation read right to left. Any
		/// operator other than Less or LessEqual yields an empty string.
		/// </summary>
		protected string GetUpperBoundComparisonOperator(bool bInverse)
		{
			string stResult = string.Empty;
			switch (_comparisonUpperBound)
			{
				case Operator.Less:
					if (bInverse)
					{
						stResult = ">";
					}
					else
					{
						stResult = "<";
					}
					break;
				case Operator.LessEqual:
					if (bInverse)
					{
						stResult = ">=";
					}
					else
					{
						stResult = "<=";
					}
					break;
			}
			return stResult;
		}
		protected string GetLowerBoundComparisonOperator(bool bInverse)
		{
			string stResult = string.Empty;
			switch (_comparisonLowerBound)
			{
				case Operator.Less:
					if (bInverse)
					{
						stResult = ">";
					}
					else
					{
						stResult = "<";
					}
					break;
				case Operator.LessEqual:
					if (bInverse)
					{
						stResult = ">=";
					}
					else
					{
						stResult = "<=";
					}
					break;
			}
			return stResult;
		}
		/// <summary>
		/// Matches the cell text exactly and case-sensitively against "&lt;" and "&lt;=", so
		/// surrounding spaces make it unknown. For unknown text it adds an error that lists both
		/// valid symbols and returns Less.
		/// </summary>
		private static Operator DetermineComparisonOperator(
			string stCsvData, List<IMessage> lstErrors, int iRow, int iColumn)
		{
			Operator comparisonOperator = Operator.Less;
			if (LESS.Equals(stCsvData))
			{
				comparisonOperator = Operator.Less;
			}
			else if (LESS_EQUAL.Equals(stCsvData))
			{
				comparisonOperator = Operator.LessEqual;
			}
			else
			{
				string stAvailableOperators = string.Format("{0}, {1}",
					LESS, LESS_EQUAL);
				string stErrorMsg = string.Format(
					Strings.ImportUnknownComparisonOperator_Error,
					stCsvData, stAvailableOperators);
				lstErrors.Add(
					new AlarmImportMessage(stErrorMsg, Severity.Error, iRow, iColumn));
			}
			return comparisonOperator;
		}

		/// <summary>
		/// The four fields are stored and duplicated under the given names; operators default to
		/// Less and bounds to null.
		/// </summary>
		[DefaultSerialization("LowerBound")]
		[StorageVersion(Constants.VERSION_3_4_3_0)]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.Copy)]
		protected string _stLowerBound;

		[DefaultSerialization("ComparisonLowerBound")]
		[StorageVersion(Constants.VERSION_3_4_3_0)]
		[StorageDefaultValue(Operator.Less)]
		[DefaultDuplication(DuplicationMethod.Copy)]
		protected Operator _comparisonLowerBound = Operator.Less;

		[DefaultSerialization("UpperBound")]
		[StorageVersion(Constants.VERSION_3_4_3_0)]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.Copy)]
		protected string _stUpperBound;

		[DefaultSerialization("ComparisonUpperBound")]
		[StorageVersion(Constants.VERSION_3_4_3_0)]
		[StorageDefaultValue(Operator.Less)]
		[DefaultDuplication(DuplicationMethod.Copy)]
		protected Operator _comparisonUpperBound = Operator.Less;

		#region Constants

		private const string LESS = "<";
		private const string LESS_EQUAL = "<=";

		#endregion
	}
}
