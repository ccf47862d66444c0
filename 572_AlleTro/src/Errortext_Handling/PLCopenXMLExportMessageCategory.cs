using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using AlleTro.Properties;
using System.Drawing;

namespace AlleTro.Errortext_Handling
{
	/// <summary>
	/// This class implements the IMessageCategory interface.
	/// It defines the category of messages for the Export-PlcOpenXML command.
	/// </summary>
	[TypeGuid("{FA4943FC-48AE-48F9-B352-B821BA6D07AF}")]
	public class PLCopenXMLExportMessageCategory : IMessageCategory
	{
		#region IMessageCategory Members

		/// <summary>
		/// Title under which export messages are grouped in the message view.
		/// </summary>
		public string Text
		{
			get { return Resources.ExportMessageCategory; }
		}

		/// <summary>
		/// Default icon is used.
		/// </summary>
		public Icon Icon
		{
			// Returning null makes the default icon appear.
			get { return null; }
		}

		#endregion
	}
}
