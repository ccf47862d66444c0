/*
 * Carries one export message tied to a project and an object. Position is always -1 and offset and
 * length are always 0, so the message refers to an object rather than to a place in its text.
 */
using PELTELOR.ElreVia.Core.Messages;
using System;

namespace AlleTro.Errortext_Handling
{
	/// <summary>
	/// Implements the IMessage interface. This class is used to report error or warning messages while exporting.
	/// </summary>
	public class PLCopenXMLExportMessage : IMessage
	{
		private int _nProjectHandle;
		private Guid _objectGuid;
		private string _stText;
		private Severity _severity;

		internal PLCopenXMLExportMessage(int nProjectHandle, Guid objectGuid, string stText, Severity severity)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_stText = stText;
			_severity = severity;
		}

		#region IMessage Members

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		public long Position
		{
			// -1 marks that no text position applies to this message.
			get { return -1; }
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
			get { return _stText; }
		}

		public Severity Severity
		{
			get { return _severity; }
		}

		#endregion
	}
}
