/*
 * Supplies the license manager page for the UI options. It gives the page its name and
 * description, loads a small icon from embedded resources and has no large icon. It creates an
 * OptionControl as the page content and, on save, tells that control to store its settings.
 */
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;

namespace LicenseManager
{
	[TypeGuid("{A7E88051-727D-4E4A-B670-04DEE77A127A}")]
	public class LicenseOptionEditor : IOptionEditor
	{
		#region IOptionEditor Members
		public OptionRoot OptionRoot
		{
			get { return OptionRoot.UI; }
		}

		public string Name
		{
			get { return Strings.LicenseManager; }
		}

		public string Description
		{
			get { return this.Name; }
		}

		public Icon SmallIcon
		{
			get
			{
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "LicenseManager.Resources.LicenseManager.ico");
			}
		}

		public Icon LargeIcon
		{
			get { return null; }
		}

		public Control CreateControl()
		{
			return new OptionControl();
		}

		/// <summary>
		/// Always reports success and leaves stMessage and failedControl untouched. The cast
		/// expects the control that CreateControl returned.
		/// </summary>
		public bool Save(Control control, ref string stMessage,	ref Control failedControl)
		{
			((OptionControl)control).Save();
			return true;
		}
		#endregion
	}
}
