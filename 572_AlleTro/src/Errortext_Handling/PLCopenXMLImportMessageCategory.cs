using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using AlleTro.Properties;
using System.Drawing;

namespace AlleTro.Errortext_Handling
{
	/// <summary>
	/// This class implements the IMessageCategory interface.
	/// It defines the category of messages for the Import-PlcOpenXML command.
	/// </summary>
	[TypeGuid("{0FDBF80B-5E86-4072-8F2F-56C07BA25C3E}")]
	public class PLCopenXMLImportMessageCategory : IMessageCategory
	{
		#region IMessageCategory Members

		/// <summary>
		/// Title under which import messages are grouped in the message view.
		/// </summary>
		public string Text
		{
			get { return Resources.ImportMessageCategory; }
		}

		/// <summary>
		/// Default icon is used.
		/// </summary>
		public Icon Icon
		{
			get { return null; }
		}

		#endregion
	}
}
