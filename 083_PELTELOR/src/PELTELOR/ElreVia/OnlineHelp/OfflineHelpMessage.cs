using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;


namespace PELTELOR.ElreVia.OnlineHelp
{
	/// <summary>
	/// A message not tied to any project or document. The handle, object and position fields are
	/// all zero or empty, and only the text and severity vary.
	/// </summary>
	public class OfflineHelpMessage : IMessage
	{
		public static readonly IMessageCategory Category = new OfflineHelpMessageCategory();

		private readonly string _text;
		private readonly Severity _severity;

		public OfflineHelpMessage(string text, Severity severity)
		{
			this._text = text;
			this._severity = severity;
		}

		/// <summary>
		/// The project's handle (KeyHandle) as returned from the engine
		/// </summary>
		public int ProjectHandle => 0;

		/// <summary>
		/// The 'Guid'
		/// </summary>
		public Guid ObjectGuid => Guid.Empty;

		/// <summary>
		/// The position of the error inside the document given by 'ObjectGuid'
		/// </summary>
		public long Position => 0;

		/// <summary>
		/// The position offset of the error inside the document given by 'ObjectGuid'
		/// </summary>
		public short PositionOffset => 0;

		/// <summary>
		/// The length of the error inside the document given by 'ObjectGuid'
		/// </summary>
		public short Length => 0;

		/// <summary>
		/// Text of this message
		/// </summary>
		public string Text => _text;

		/// <summary>
		/// Severity of this message
		/// </summary>
		public Severity Severity => _severity;
	}



	/// <summary>
	/// Category under which offline-help parse errors appear in the message window. It has no icon.
	/// </summary>
	[TypeGuid("{05581BD1-66D3-4251-AFF2-047CC8E9ADF7}")]
	public class OfflineHelpMessageCategory : IMessageCategory
	{
		/// <summary>
		/// Gets the text of the message category, which is displayed in the message window
		/// </summary>
		public string Text => "Offline Help";

		/// <summary>
		/// Gets the icon displayed in front of this category in the message window
		/// </summary>
		public System.Drawing.Icon Icon => null;
	}

}
