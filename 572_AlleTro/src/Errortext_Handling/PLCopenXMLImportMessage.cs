using PELTELOR.ElreVia.Core.Messages;
using System;

namespace AlleTro.Errortext_Handling
{
	/// <summary>
	/// Implements the IMessage interface. This class is used to report error or warning messages while importing.
	/// </summary>
	public class PLCopenXMLImportMessage : IMessage
	{
		/// <summary>
		/// Not tied to any object: project handle is -1, object GUID is empty and there is no
		/// position.
		/// </summary>
		private string _stText;
		private Severity _severity;

		internal PLCopenXMLImportMessage(string stText, Severity severity)
		{
			_stText = stText;
			_severity = severity;
		}

		#region IMessage Members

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
