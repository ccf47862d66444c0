/*
 * LesMessage is an immutable message with text, severity and an optional object GUID. Its project
 * handle is fixed at -1 and its position, offset and length at 0. LesMessageCategory supplies the
 * category text from resources and no icon.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter
{
	[TypeGuid("{9B07EE8B-C665-427f-9F52-DA77603CDA69}")]
	public class LesMessage : IMessage
	{
		readonly string stMessage;
		readonly Severity severity;
		/// <summary>
		/// The two-argument constructor leaves this as Guid.Empty, so the message refers to no
		/// object.
		/// </summary>
		readonly Guid objectGuid = Guid.Empty;

		public LesMessage(string stMessage, Severity severity)
		{
			this.stMessage = stMessage;
			this.severity = severity;
		}

		public LesMessage(string stMessage, Severity severity, Guid objectGuid)
		{
			this.stMessage = stMessage;
			this.severity = severity;
			this.objectGuid = objectGuid;
		}
		#region IMessage メンバ

		public int ProjectHandle
		{
			// The fixed -1 means the message is not tied to any project handle.
			get { return -1; }
		}

		public Guid ObjectGuid
		{
			get { return objectGuid; }
		}

		public long Position
		{
			// Position, offset and length are always zero, so the message points to no location in
			// a source.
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
			get { return stMessage; }
		}

		public Severity Severity
		{
			get { return severity; }
		}

		#endregion


	}
	[TypeGuid("{A86A162A-53ED-481d-8F22-F7584A4ECF96}")]
	public class LesMessageCategory : IMessageCategory
	{
		public string Text
		{
			get { return Resources.LesMessageCatagory; }
		}

		public System.Drawing.Icon Icon
		{
			get { return null; }
		}
	}
}
