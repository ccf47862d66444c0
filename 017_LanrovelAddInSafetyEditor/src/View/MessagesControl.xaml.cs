/*
 * Code-behind for the messages view; it only loads its XAML markup.
 */
using System.Windows.Controls;

namespace Lanrovel.AddIn.SafetyEditor.View
{
	public partial class MessagesControl : UserControl
	{
		public MessagesControl()
		{
			InitializeComponent();
		}
	}
}
