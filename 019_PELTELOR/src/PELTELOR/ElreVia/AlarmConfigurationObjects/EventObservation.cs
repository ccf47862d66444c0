using System;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.IdManagement;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Parser;
using PELTELOR.ElreVia.Core.Serialization;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	/// <summary>
	/// This class represents an observation for the beginning or a change
	/// of an event.
	/// </summary>
	[TypeGuid(Constants.EVENT_OBSERVATION_GUID)]
	[StorageVersion(Constants.VERSION_3_4_3_0)]
	internal sealed class EventObservation : GenericObject2, IEventObservation,
		ISupportSimpleCsvExport, ISupportSimpleCsvImport
	{
		#region IObservation Members
		public string Name
		{
			get
			{
				return Strings.EventObservation_Name;
			}
		}
		public string Details
		{
			get
			{
				return string.Empty;
			}
		}
		public ObservationType Type
		{
			get
			{
				return ObservationType.Event;
			}
		}
		public IObservationType NewInstance
		{
			get
			{
				return new EventObservation();
			}
		}

		/// <summary>
		/// This returns null rather than an empty array, so callers must handle null.
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition)
		{
			// there are no search relevant datas
			return null;
		}
		public string GetContentString(EditorPosition position)
		{
			// there are no search relevant datas
			return string.Empty;
		}
		public IMessage Replace(
			long nPosition, EditorPosition position,
			short nPositionOffset, int nLength, string stReplacement,
			IMetaObject moAlarmGroup)
		{
			// there are no replacable datas
			return null;
		}
		#endregion
		/// <summary>
		/// An event observation has no condition text, so this is always null.
		/// </summary>
		public string AlarmCondition
		{
			// there is no condition for an event observation.
			get { return null; }
		}

		#region IImportableDatas Members

		public string GetCsvSnippet(string stDelimiter, int iCountColumns)
		{
			// We have no data to export and just prepare the space of the
			// expected number of columns of the level to which we belong.
			StringBuilder sb = new StringBuilder();
			// The loop starts at 1, giving iCountColumns - 1 delimiters, which means that many
			// plus one empty cells. For example, 3 columns produce ",," with "," as the delimiter.
			for (int i = 1; i < iCountColumns; i++)
			{
				sb.Append(stDelimiter);
			}
			return sb.ToString();
		}
		/// <summary>
		/// Nothing is imported. Every non-empty cell is reported only as Info, so it never blocks
		/// the import. Returns null when all cells are empty.
		/// </summary>
		public ICollection<IMessage> FillFromCsv(
			string[] stCsvData, int iRow, int iColumn)
		{
			List<IMessage> lstErrors = new List<IMessage>();
			// simply remember unused data - notify the user
			for (int i = 0; i < stCsvData.Length; i++)
			{
				if (!string.IsNullOrEmpty(stCsvData[i]))
				{
					lstErrors.Add(
						new AlarmImportMessage(
							string.Format(Strings.ImportUnusedToken_Error, stCsvData[i]),
							Severity.Information, iRow, iColumn, i));
				}
			}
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

		#region IExpressionLanguageElement Members

		public Operator[] SupportedOperators
		{
			get { return null; }
		}
		#endregion
	}
}
