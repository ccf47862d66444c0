/*
 * Header column for one alarm message in one language. Message 1 maps to the Message column type,
 * and message n above 1 maps to Message2 offset by n-2. A non-empty language is appended after an
 * underscore, so message 2 in "de" gives "Message2_de". Data wraps the message number and language
 * in a MessageSpecification.
 */
using System.Diagnostics;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands.ExportColumns
{
	[DebuggerDisplay("{ColumnHeader}")]
	sealed class MessageExportColumn : IExportColumn
	{
		internal const int		DEFAULT_MESSAGE		= 1;
		internal const string	DEFAULT_LANGUAGE	= "";

		#region Constructor
		internal MessageExportColumn(int iWhichMessage, string stLanguage)
		{
			_iWhichMessage = iWhichMessage;
			_stLanguage = stLanguage;
		}
		#endregion

		#region IExportColumn interface

		public EExportColumns ColumnType
		{
			get { return _iWhichMessage == DEFAULT_MESSAGE ? EExportColumns.Message : EExportColumns.Message2 + (_iWhichMessage - (DEFAULT_MESSAGE + 1)); }
		}

		public string ColumnHeader
		{
			get
			{
				if (string.IsNullOrEmpty(_stLanguage))
					return ColumnType.ToString();
				else
					return string.Format("{0}_{1}", ColumnType.ToString(), _stLanguage);
			}
		}

		public object Data
		{
			get { return new MessageSpecification(_iWhichMessage, _stLanguage); }
		}

		#endregion

		#region State variables
		private int _iWhichMessage;
		private string _stLanguage;
		#endregion
	}
}
