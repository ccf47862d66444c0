/*
 * Defines two message categories, each a lazily created singleton that supplies a display name and
 * no icon. It also defines a message type that carries text, a severity, the GUID of the object it
 * concerns and a position. The message reports a fixed project handle of -1 and a zero offset and
 * length, so only the object GUID and the position locate it.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Ethercat
{
	[TypeGuid("{F7055C0F-8545-4b4b-90E1-D2BC6EC9DF47}")]
	public class EtherCATMessageCategory : IMessageCategory
	{
		private static EtherCATMessageCategory s_instance;

		/// <summary>
		/// Singleton.
		/// </summary>
		public static EtherCATMessageCategory Instance
		{
			get
			{
				// The instance is created on the first read of Instance, and the same instance is
				// returned after that.
				if (s_instance == null)
				{
					s_instance = new EtherCATMessageCategory();
				}
				return s_instance;
			}
		}

		public string Text
		{
			get { return "EtherCAT"; }
		}

		public System.Drawing.Icon Icon
		{
			get { return null; }
		}
	}


	[TypeGuid("{0535F62F-09F0-44FF-9299-ADA1CC0598D3}")]
	public class ESIMessageCategory : IMessageCategory
	{
		private static ESIMessageCategory s_instance;

		/// <summary>
		/// Singleton.
		/// </summary>
		public static ESIMessageCategory Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new ESIMessageCategory();
				}
				return s_instance;
			}
		}

		public string Text
		{
			get { return "ESI File"; }
		}

		public System.Drawing.Icon Icon
		{
			get { return null; }
		}
	}

	[TypeGuid("{2E98107B-6B45-4b6b-AA0C-5A9574787E0E}")]
	public class EtherCATMessage : IMessage
	{
		private string _stMessage;					//!< Message text
		private Severity _severity;					//!< Severity
		private Guid _objectGuid = Guid.Empty;		//!< Guid of a container object.
		private long _lPosition;
		/// <summary>
		/// Leaves the text null, the GUID empty and the position at 0, whereas the three-argument
		/// constructor sets the position to -1.
		/// </summary>
		public EtherCATMessage()
		{ }
		/// <summary>A message at no position of its object.</summary>
		public EtherCATMessage(string stMessage, Severity severity, Guid objectGuid)
			: this(stMessage, severity, objectGuid, -1)
		{ }
		public EtherCATMessage(string stMessage, Severity severity, Guid objectGuid, long lPosition)
		{
			_stMessage = stMessage;
			_severity  = severity;
			_objectGuid = objectGuid;
			_lPosition = lPosition;
		}

		public int ProjectHandle
		{
			get {return -1;}
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}
		public long Position
		{
			get { return _lPosition; }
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
			get{ return _stMessage; }
		}
		public Severity Severity
		{
			get{ return _severity; }
		}

	}
}
