/*
 * Shows a text in a label beside a warning picture box. ShowMessage replaces the label text, and
 * NodeDetailsPage calls it before making this page visible.
 */
#region using

using System;

using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.OnlineHelp;


#endregion

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	[SuppressMessage("Microsoft.Security", "CA2131:SecurityTransparentCodeShouldNotReferenceNonpublicSecurityCriticalCode")]
	public partial class MessagePage : UserControl
	{
		#region constructor

		public MessagePage()
		{
			InitializeComponent();
		}

		#endregion

		#region methods

		internal void ShowMessage(String message)
		{
			this.messageLabel.Text = message;
		}

		#endregion
	}
}
