/*
 * Plain message carrying only a text and a severity. The location members return fixed values
 * (project handle -1, empty object guid, position -1, length 0), so the message is not tied to any
 * project object.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
    internal class OnlineMessage : IMessage
    {
		#region IMessage Members

		public OnlineMessage(string stText, Severity severity)
		{
			_stText = stText;
			_severity = severity;
		}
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
			get { return -1; }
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

		private Severity _severity;
		private string _stText;
		#endregion
	}
}
