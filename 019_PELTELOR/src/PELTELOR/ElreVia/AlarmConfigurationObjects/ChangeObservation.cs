/*
 * Represents an observation whose alarm condition is a single expression kept as text, with no
 * operators or bounds. That expression is the only state. It is shown in Details, returned as the
 * language model contribution, searched and replaced at the ChangeExpression position, rewritten
 * by rename and refactoring operations, and exported or imported as one CSV column.
 */
using System;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Parser;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;

using PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	/// <summary>
	/// This class can be elementary part to initiate a new message.
	/// </summary>
	[TypeGuid(Constants.CHANGE_OBSERVATION_GUID)]
	[StorageVersion(Constants.VERSION_3_4_3_0)]
	internal sealed class ChangeObservation : ExpressionObservation, IChangeObservation,
		ISupportsRefactoringRenameOperation, ISupportsRefactoringRemoveOperation,
		ISupportsGenericRefactoringOperation, ISupportSimpleCsvExport,
		ISupportSimpleCsvImport
	{
		#region Overrides

		public override string Name
		{
			get
			{
				return Strings.ChangeObservation_Name;
			}
		}
		public override string Details
		{
			get
			{
				return GetAlarmCondition(null, 0);
			}
		}
		public override ObservationType Type
		{
			get
			{
				return ObservationType.Change;
			}
		}
		public override IObservationType NewInstance
		{
			get
			{
				return new ChangeObservation();
			}
		}

		public override SearchableTextBlock[] GetSearchableTextBlocks(
			EditorPosition tablePosition)
		{
			List<SearchableTextBlock> lstResult = new List<SearchableTextBlock>();
			// expression
			if (!string.IsNullOrEmpty(_stExpression))
			{
				AlarmConfigurationChildObject.AddSearchableTextBlock(lstResult,
					_stExpression, EditorPosition.ChangeExpression, tablePosition);
			}
			return lstResult.ToArray();
		}
		public override string GetContentString(EditorPosition position)
		{
			if (EditorPosition.ChangeExpression == position)
			{
				return _stExpression;
			}
			return string.Empty;
		}
		public override IMessage Replace(
			long nPosition, EditorPosition position,
			short nPositionOffset, int nLength, string stReplacement,
			IMetaObject moAlarmGroup)
		{
			if (EditorPosition.ChangeExpression == position)
			{
				AlarmCommon.Replace(ref _stExpression, nPositionOffset, nLength, stReplacement);
			}
			return null;
		}

		protected override string GetAlarmCondition(
			string stMessageGuidPragma, EditorPosition tablePosition)
		{
			// An empty expression throws IncompleteConfigurationException, which also makes
			// Details throw.
			if (string.IsNullOrEmpty(_stExpression))
			{
				throw new IncompleteConfigurationException(
					this, EditorPosition.ChangeExpression);
			}
			return _stExpression;
		}

		public override Operator[] SupportedOperators
		{
			get
			{
				// Null signals that this observation has no comparison operators.
				return null;
			}
		}

		public override string GetLanguageModelContribution(
			string stMessageGuidPragma, EditorPosition tablePosition)
		{
			return _stExpression;
		}

		/// <summary>
		/// Takes any text as it stands, without parsing, and always reports success.
		/// </summary>
		public bool DeriveExpression(string stExpression)
		{
			_stExpression = stExpression;
			return true;
		}

		#endregion

		#region ISupportsRefactoringRenameOperation

		public bool Rename(
			IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
		{
			bool bResult = false;
			// The low byte of the node position holds the sub-position inside the observation.
			// Only the ChangeExpression part is renamed, and false tells the caller nothing was
			// changed.
			EditorPosition posSub = (EditorPosition)
				(node.Position & 0xFFL);
			if (EditorPosition.ChangeExpression == posSub)
			{
				_stExpression = AlarmCommon.Replace(
					_stExpression, renameOperation, node);
				bResult = true;
			}
			return bResult;
		}
		/// <summary>
		/// Column-based renaming does not apply to this observation, so it always reports no
		/// change.
		/// </summary>
		public bool Rename(
			IRefactoringRenameOperation renameOperation, ICrossReferenceNode node,
			byte byCol)
		{
			return false;
		}

		#endregion

		#region ISupportsRefactoringRemoveOperation

		public bool Remove(
			IRefactoringHelper3 refactoringHelper3,
			RefactoringExecutionPerformerEventArgs refactoringEvent,
			ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node,
			out bool bDeleteObject)
		{
			// The observation itself is never deleted; removal is handled as a generic refactoring
			// of the expression text.
			bDeleteObject = false;
			return ((ISupportsGenericRefactoringOperation)this).Refactor(
				refactoringHelper3, refactoringEvent, crossReferences, objectGuid,
				node);
		}

		#endregion

		#region ISupportsRefactoringGenericOperation
		public bool Refactor(
			IRefactoringHelper3 refactoringHelper3,
			RefactoringExecutionPerformerEventArgs refactoringEvent,
			ICrossRefCollection crossReferences, Guid objectGuid,
			ICrossReferenceNode node)
		{
			bool bResult = false;
			long lPosition = node.Position;
			EditorPosition editorPosSub = (EditorPosition)
				(lPosition & 0xFFL);

			// Refactoring runs only on a non-empty expression at the ChangeExpression
			// sub-position, and the helper edits _stExpression in place through the ref argument.
			if ((EditorPosition.ChangeExpression == editorPosSub)
				&& (!string.IsNullOrEmpty(_stExpression)))
			{
				bResult = refactoringHelper3.PerformStandardOperationForTextSnippet(
					refactoringEvent, crossReferences, objectGuid,
					lPosition, ref _stExpression);
			}
			return bResult;
		}
		#endregion

		#region ISupportSimpleCsvExport

		/// <summary>
		/// Writes the expression as the single cell, without a delimiter argument, then pads with
		/// delimiters up to iCountColumns.
		/// </summary>
		public string GetCsvSnippet(string stDelimiter, int iCountColumns)
		{
			StringBuilder sb = new StringBuilder();
			int iCountWritten = 0;
			// expression
			iCountWritten = AlarmCommon.AppendToStringBuilder(
				sb, _stExpression, iCountWritten);
			// end delimiters
			for (int i = iCountWritten; i < iCountColumns; i++)
			{
				sb.Append(stDelimiter);
			}
			return sb.ToString();
		}
		/// <summary>
		/// Reads one cell into the expression when present and reports any further cells through
		/// CheckForUnusedDetailColumns. Returns null when no message was collected.
		/// </summary>
		public ICollection<IMessage> FillFromCsv(
			string[] stCsvData, int iRow, int iColumn)
		{
			List<IMessage> lstErrors = new List<IMessage>();
			CheckRequiredColumnsAvailable(stCsvData, lstErrors, iRow, iColumn,
				1);
			int iCurIndex = 0;
			// expression
			if (iCurIndex < stCsvData.Length)
			{
				_stExpression = stCsvData[iCurIndex];
				iCurIndex++;
			}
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
		#endregion
	}
}
