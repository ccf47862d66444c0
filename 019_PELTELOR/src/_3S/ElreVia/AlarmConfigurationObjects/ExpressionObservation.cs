/*
 * Abstract base for alarm observations built around one expression string. It stores and exposes
 * that text, hands it out for expression discovery, and gives subclasses shared helpers.
 * CheckOperatorExpression parses text through the language model manager and accepts it only when
 * the top node is an operator whose code appears in the subclass's SupportedOperators. The two CSV
 * helpers add import errors and warnings to the caller's list instead of throwing, so one import
 * pass can report every problem in a row.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	internal abstract class ExpressionObservation : GenericObject2, IExpressionObservation
	{
		#region Fields

		[DefaultSerialization("Expression")] 
		[StorageVersion("3.4.3.0")] 
		[StorageDefaultValue(null)]
		[DefaultDuplication]
		protected string _stExpression;

		#endregion

		#region IObservationType
		public abstract Operator[] SupportedOperators { get; }
		public abstract string Name { get; }
		public abstract string Details { get; }
		public abstract ObservationType Type { get; }
		#endregion

		#region IExpressionObservation

		public string Expression
		{
			get { return _stExpression; }
			set { _stExpression = value; }
		}

		public abstract SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition);
		public abstract string GetContentString(EditorPosition position);
		public abstract IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement, IMetaObject moAlarmGroup);

		/// <summary>
		/// Returns a new list that holds the expression only when it is non-null and non-empty, so
		/// callers get an empty list rather than null; overrides append their further fields after
		/// it.
		/// </summary>
		public virtual ICollection<string> DetermineExpressions()
		{
			List<string> lstExpressions = new List<string>();

			if (!string.IsNullOrEmpty(_stExpression))
			{
				lstExpressions.Add(_stExpression);
			}

			return lstExpressions;
		}

		/// <summary>
		/// Linear search of SupportedOperators. A null array accepts every operator; otherwise an
		/// operator that is not found raises ArgumentException naming the operator and this
		/// observation's Name.
		/// </summary>
		public void CheckSupportedOperator(Operator op)
		{
			Operator[] supports = SupportedOperators;
			if (supports != null)
			{
				bool bFound = false;
				{
					int nIndex = 0;
					while (!bFound && nIndex < supports.Length)
					{
						if (op == supports[nIndex])
						{
							bFound = true;
						}
						else
						{
							nIndex++;
						}
					}
				}
				if (!bFound)
					throw new ArgumentException(string.Format(Strings.UnsupportedOperator_Error, op, Name));
			}
		}
		#endregion

		#region IObservationType

		public abstract IObservationType NewInstance { get; }

		public abstract string GetLanguageModelContribution(string stMessageGuidPragma, EditorPosition tablePosition);
		#endregion

		#region Helpers

		protected abstract string GetAlarmCondition(string stMessageGuidPragma, EditorPosition tablePosition);

		protected bool CheckOperatorExpression(string stExpression, out IOperatorExpression operatorExpression)
		{
			IExpression expression = (((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateParser(((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(stExpression, false, false, false, false)) as IParser2).ParseExpression();
			// A null parse result fails the check straight away.
			bool bDerivingSucceeded = expression != null;

			operatorExpression = null;
			if (bDerivingSucceeded)
			{
				operatorExpression = expression as IOperatorExpression;
				bDerivingSucceeded = operatorExpression != null;
			}

			// An operator outside SupportedOperators turns into a false result instead of an
			// exception, so callers such as DeriveExpression just see failure; operatorExpression
			// stays set to the parsed node in that case.
			if (bDerivingSucceeded)
			{
				try
				{
					CheckSupportedOperator(operatorExpression.Code);
				}
				catch (ArgumentException)
				{
					bDerivingSucceeded = false;
				}
			}

			return bDerivingSucceeded;
		}

		/// <summary>
		/// Only records an error when the row has fewer than iCountColumnsNeeded cells. It does not
		/// stop the caller, which goes on reading whatever cells exist.
		/// </summary>
		protected void CheckRequiredColumnsAvailable(string[] stCsvData, List<IMessage> lstErrors, int iRow, int iColumn, int iCountColumnsNeeded)
		{
			if (stCsvData.Length < iCountColumnsNeeded)
			{
				lstErrors.Add(new AlarmImportMessage(string.Format(Strings.ImportNotEnoughColumns_Error, iCountColumnsNeeded), Severity.Error, iRow, iColumn));
			}
		}

		/// <summary>
		/// Warns once for every non-empty cell from iSourceIndex to the end: cells ["a","","x"]
		/// with iSourceIndex 1 report only "x", so empty padding cells stay silent.
		/// </summary>
		protected void CheckForUnusedDetailColumns(string[] stCsvData, List<IMessage> lstErrors, int iRow, int iColumn, int iSourceIndex)
		{
			for (; iSourceIndex < stCsvData.Length; iSourceIndex++)
			{
				if (!string.IsNullOrEmpty(stCsvData[iSourceIndex]))
				{
					lstErrors.Add(new AlarmImportMessage(string.Format(Strings.ImportUnusedToken_Error, stCsvData[iSourceIndex]), Severity.Warning, iRow, iColumn, iSourceIndex));
				}
			}
		}
		#endregion
	}
}
