/*
 * Defines the category under which library download results are stored, as one shared instance
 * with a download icon and localized text. It also defines the message type, which carries a text,
 * a severity and the project handle and object guid it refers to.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.LibManEditor.LibraryDownload {

	[TypeGuid("{ED4C7A89-FAE3-43D1-9DA3-D5C37D139D0A}")]
	public class LibraryDownloadMessageCategory : IMessageCategory {

		internal static readonly IMessageCategory Singleton = new LibraryDownloadMessageCategory();

		private LibraryDownloadMessageCategory() {
		}

		public System.Drawing.Icon Icon =>
			APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
				"_3S.ElreVia.LibManEditor.Resources.Download.ico");

		public string Text => Strings.LibraryDownloadMessageCategory;
	}

	class LibraryDownloadMessage : IMessage {
		public int ProjectHandle { get; private set; }
		public Guid ObjectGuid { get; private set; }
		/// <summary>
		/// No position within the object is given: Position is -1, and the offset and length are 0.
		/// </summary>
		public long Position => -1;
		public short PositionOffset => 0;
		public short Length => 0;
		public string Text { get; private set; }
		public Severity Severity { get; private set; }

		internal LibraryDownloadMessage(string stText, Severity eSeverity, int iProjectHandle,
			Guid gdLibManObject) {
			Text = stText;
			Severity = eSeverity;
			ProjectHandle = iProjectHandle;
			ObjectGuid = gdLibManObject;
		}
	}
}
