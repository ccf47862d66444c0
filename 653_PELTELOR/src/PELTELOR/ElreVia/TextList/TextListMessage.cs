using PELTELOR.ElreVia.Core.Messages;
using System;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Message used to show a tooltip on a source position.
	/// </summary>
	internal class TextListMessage : IMessage
	{
		#region IMessage Members

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="stText">Text als Meldung</param>
		/// <param name="iProjectHandle">Project</param>
		/// <param name="gdObject">Object</param>
		/// <param name="lPosition">Position in file</param>
		/// <param name="severity">Severity of the message; see <see cref="PELTELOR.ElreVia.Core.Messages.Severity"/></param>
		public TextListMessage(string stText, int iProjectHandle, Guid gdObject, long lPosition, Severity severity)
		{
			// The values are stored as given; no check is made for null text or an empty guid.
			_stText = stText;
			_iProjectHandle = iProjectHandle;
			_gdObject = gdObject;
			_lPosition = lPosition;
			_severity = severity;
		}
		/// <summary>
		/// The handle of the project containing the message.
		/// </summary>
		public int ProjectHandle
		{
			get
			{
				return _iProjectHandle;
			}
		}
		/// <summary>
		/// The globally unique identifier of the object containing the message.
		/// </summary>
		public Guid ObjectGuid
		{
			get
			{
				return _gdObject;
			}
		}
		/// <summary>
		/// Position of the message. Line and Position are encoded in a int64, where the high int32 encode the line, and the low int32 the position.
		/// </summary>
		public long Position
		{
			get
			{
				return _lPosition;
			}
		}
		/// <summary>
		/// Not Supported
		/// </summary>
		public short PositionOffset
		{
			get
			{
				// Offset and length are not supported, so the message covers no span beyond its
				// position.
				return 0;
			}
		}
		/// <summary>
		/// Not Supported
		/// </summary>
		public short Length
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// The message text.
		/// </summary>
		public string Text
		{
			get
			{
				return _stText;
			}
		}

		/// <summary>
		/// Severity of the message; see <see cref="Severity"/>.
		/// </summary>
		public Severity Severity
		{
			get
			{
				return _severity;
			}
		}
		#endregion
		#region Member

		private string _stText;
		private int _iProjectHandle;
		private Guid _gdObject;
		private long _lPosition;
		Severity _severity;

		#endregion
	}

}
