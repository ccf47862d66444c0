/*
 * Code-behind for the parameter list view; it only loads its XAML markup.
 */
using System.Windows.Controls;

namespace Lanrovel.AddIn.SafetyEditor.View
{
	public partial class SafetyParameterList : UserControl
	{
		public SafetyParameterList()
		{
			InitializeComponent();
		}
	}
}
