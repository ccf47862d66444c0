/*
 * Defines the message categories and message objects that PLCopenXML import and export report
 * through. Each category has its own TypeGuid attribute, shows a localized resource text, and
 * returns no icon. Import messages carry only text and severity; they report project handle -1 and
 * an empty object GUID, so they point at no project object. Export messages also carry the project
 * handle and object GUID given at construction. Neither kind points at a source position: Position
 * is -1, and the offset and length are 0.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.PLCopenXML
{
	[TypeGuid("{6CFD711F-A5DC-490b-B50B-9B6B498B1960}")]
	public class PLCopenXMLImportMessageCategory : IMessageCategory
	{
		#region IMessageCategory Members

		public string Text
		{
			get { return Properties.Resources.ImportMessageCategory; }
		}

		public Icon Icon
		{
			get { return null; }
		}

		#endregion
	}

	[TypeGuid("{261E4040-069F-4953-872A-8AD34500A243}")]
	public class PLCopenXMLExportMessageCategory : IMessageCategory
	{
		#region IMessageCategory Members

		public string Text
		{
			get { return Properties.Resources.ExportMessageCategory; }
		}

		public Icon Icon
		{
			get { return null; }
		}

		#endregion
	}

	public class PLCopenXMLImportMessage : IMessage
	{
		private string _stText;
		private Severity _severity;

		/// <summary>
		/// The constructor is internal, so these messages can only be created from within this
		/// assembly.
		/// </summary>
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
