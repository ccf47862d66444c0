using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace AlleTro.Import_Export_MM
{
	/// <summary>
	/// Warning message with no source position, object or project; Position and ProjectHandle are
	/// -1 and Length is 0.
	/// </summary>
	public class ImportSkipMessage : IMessage
	{
		private string _stObjectName;
		
		public ImportSkipMessage(string stObjectName)
		{
			// The object name is required because Text always formats it into the skip message
			// resource.
			if (stObjectName == null)
				throw new ArgumentNullException("stObjectName");
			_stObjectName = stObjectName;
		}
		public short Length
		{
			get
			{
				return 0;
			}
		}
		public long Position
		{
			get
			{
				return -1;
			}
		}
		public Severity Severity
		{
			get
			{
				return Severity.Warning;
			}
		}
		public Guid ObjectGuid
		{
			get
			{
				return Guid.Empty;
			}
		}
		public short PositionOffset
		{
			get
			{
				return 0;
			}
		}
		public string Text
		{
			get
			{
				return String.Format(AlleTro.Properties.Resources.ImportSkipMessage, _stObjectName);
			}
		}
		public int ProjectHandle
		{
			get
			{
				return -1;
			}
		}
	}
}
