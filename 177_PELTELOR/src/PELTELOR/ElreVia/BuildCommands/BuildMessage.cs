/*
 * A build message with only text and a severity. It reports no project handle (-1), an empty
 * object GUID, a position of -1 and a length of 0, so it does not point into any object's source.
 * The text can be changed after construction; the severity cannot.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.BuildCommands
{
	public class BuildMessage : IMessage
	{
		#region members
		/// <summary>
		/// the message text
		/// </summary>
		private string _stMessage = string.Empty;

		/// <summary>
		/// the Severity
		/// </summary>
		private Severity _severity = Severity.Information;
		#endregion

		#region constructors
		public BuildMessage(string stMessage, Severity severity)
		{
			_stMessage = stMessage;
			_severity = severity;
		}
		#endregion

		#region IMessage methods
		public string Text
		{
			get{return _stMessage;}
			set{_stMessage = value;}
		}

		public Severity Severity
		{
			get{return _severity;}
		}

		public int ProjectHandle
		{
			get{return -1;}
		}

		public Guid ObjectGuid
		{
			get{return Guid.Empty;}
		}

		public long Position
		{
			get{return -1;}
		}

		public short PositionOffset
		{
			get{return -1;}
		}

		public short Length
		{
			get{return 0;}
		}

		#endregion
	}
}
