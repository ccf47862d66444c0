/*
 * Message types for the import results list. AlarmImportFinalMessage summarises a whole import
 * with one of three texts. AlarmImportMessage appends a one-based row and column position to its
 * text when they are given. ImportMessageCategory is the single shared category for both. All
 * three message types report no project, object or position.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;
using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands.Messages
{
	internal sealed class AlarmImportFinalMessage: IMessage
	{
		#region Constructor
		internal AlarmImportFinalMessage(bool bWarningFound, bool bErrorFound)
		{
			_bWarningFound = bWarningFound;
			_bErrorFound = bErrorFound;
		}
		#endregion

		#region IMessage interface

		#region Properties

		public int ProjectHandle
		{
			get { return -1; }
		}

		public Guid ObjectGuid
		{
			get { return Guid.Empty; }
		}

		public long Position
		{
			get { return 0; }
		}

		public short PositionOffset
		{
			get { return 0; }
		}

		public short Length
		{
			get { return 0; }
		}

		public string Text
		{
			get
			{
				// Errors take precedence over warnings. With both flags false, the success text is
				// chosen.
				return _bErrorFound ? Strings.ImportCompletedSuccessfully_Error
					: _bWarningFound ? Strings.ImportCompletedSuccessfully_Warning
					: Strings.ImportCompletedSuccessfully_Text;
			}
		}

		public Severity Severity
		{
			// Always Information, even when the text reports errors.
			get { return Severity.Information; }
		}
		#endregion Properties

		#endregion

		#region Statevariables
		bool _bWarningFound;
		bool _bErrorFound;
		#endregion
	}

	internal sealed class AlarmImportMessage : IMessage
	{
		#region Constructor
		internal AlarmImportMessage(string stMessage, Severity eSeverity, int iRow, int iColumn)
		{
			_stMessage = stMessage;
			_eSeverity = eSeverity;
			// Callers pass zero-based indices, which are stored one-based. To hide a part, the
			// caller must pass -2 or less, because -1 becomes 0 and is still shown.
			_iRow = iRow + 1;
			_iColumn = iColumn + 1;
		}
		#endregion

		#region IMessage interface

		#region Properties

		public int ProjectHandle
		{
			get { return -1; }
		}

		public Guid ObjectGuid
		{
			get { return Guid.Empty; }
		}

		public long Position
		{
			get { return 0; }
		}

		public short PositionOffset
		{
			get { return 0; }
		}

		public short Length
		{
			get { return 0; }
		}

		public string Text
		{
			get
			{
				string stRC = string.Empty;
				// Example: row 4 and column -2 are stored as 5 and -1, so the text becomes the
				// message followed by " (Row: 5)" using the localized row label.
				if (0 <= _iRow && 0 <= _iColumn)
					stRC = string.Format(" ({0}: {1}, {2}: {3})", Strings.ImportRow_Text, _iRow, Strings.ImportColumn_Text, _iColumn);
				else if (0 <= _iRow)
					stRC = string.Format(" ({0}: {1})", Strings.ImportRow_Text, _iRow);
				else if (0 <= _iColumn)
					stRC = string.Format(" ({0}: {1})", Strings.ImportColumn_Text, _iColumn);
				return _stMessage + stRC;
			}
		}

		public Severity Severity
		{
			get { return _eSeverity; }
		}
		#endregion Properties

		#endregion

		#region Statevariables

		private string _stMessage;
		private Severity _eSeverity;
		private int _iRow;
		private int _iColumn;

		#endregion
	}

	[TypeGuid("{049DCCAC-0942-4BEC-B29E-5E3296717BAD}")]
	internal sealed class ImportMessageCategory : IMessageCategory
	{
		#region #region constructor

		private ImportMessageCategory()
		{
		}

		#endregion

		/// <summary>
		/// The private constructor makes this the only instance, so it serves as the key for import
		/// messages.
		/// </summary>
		internal static readonly IMessageCategory Singleton = new ImportMessageCategory();

		#region #region IMessageCategory interface implementation

		#region Properties

		public Icon Icon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmSmall.ico"); }
		}

		public string Text
		{
			get { return Strings.ImportMessageCategory; }
		}
		#endregion
		#endregion interface
	}
}
