/*
 * Message types for the export results list. AlarmExportMessage carries only text and severity; it
 * reports project handle -1, an empty object GUID, and zero position and length, so it has no
 * location. ExportMessageCategory has a single shared instance that groups these messages under
 * the alarm icon and a localized title.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;
using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands.Messages
{
	internal sealed class AlarmExportMessage : IMessage
	{
		#region Constructor
		internal AlarmExportMessage(string stMessage, Severity eSeverity)
		{
			_stMessage = stMessage;
			_eSeverity = eSeverity;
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
			get { return _stMessage; }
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

		#endregion
	}

	[TypeGuid("{8BF6B74B-91BE-43C7-9C61-6A2344B7DD0B}")]
	internal sealed class ExportMessageCategory : IMessageCategory
	{
		#region #region constructor

		/// <summary>
		/// The private constructor makes Singleton the only instance, which Export passes to both
		/// ClearMessages and AddMessage.
		/// </summary>
		private ExportMessageCategory()
		{
		}

		#endregion

		internal static readonly IMessageCategory Singleton = new ExportMessageCategory();

		#region #region IMessageCategory interface implementation

		#region Properties

		public Icon Icon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmSmall.ico"); }
		}

		public string Text
		{
			get { return Strings.ExportMessageCategory; }
		}
		#endregion
		#endregion interface
	}
}
