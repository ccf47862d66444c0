using System.Windows.Forms;
using Lanrovel.Engineering.Customization.Contracts.Services;

namespace Lanrovel.Gui.Common
{
	/// <summary>
	/// The product-name replacement on a control and its children through the customization
	/// service, which the add-in control calls; declared by no part.
	/// </summary>
	internal static class ControlCustomizationExtensions
	{
		public static void ReplaceProductNames(this Control control, ICustomization customization)
		{
			if (control == null || customization == null)
			{
				return;
			}
			control.Text = customization.ReplaceProductNames(control.Text);
			foreach (Control child in control.Controls)
			{
				child.ReplaceProductNames(customization);
			}
		}
	}
}
