#region Using Directives

using PELTELOR.ElreVia.Core.Options;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.OnlineHelp.Properties;

#endregion // Using Directives

namespace PELTELOR.ElreVia.OnlineHelp
{
	/// <summary>
	/// Editor class for online help options.
	/// </summary>
	[TypeGuid("{D57D653F-A0FA-4E63-9F26-A82920A27DC0}")]
	public class OptionEditor : IOptionEditor2
	{
		#region IOptionEditor2 Members

		public OptionRoot OptionRoot
		{
			get
			{
				// Uses the project option root, the same root OptionsHelper reads and writes.
				return OptionRoot.Project;
			}
		}

		/// <summary>
		/// Get a large version of the editor icon for displaying.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				// The small icon is reused for the large size.
				return SmallIcon;
			}
		}

		/// <summary>
		/// Get a description of the module for displaying.
		/// </summary>
		public string Description
		{
			get
			{
				return Resources.OptionEditor_Description;
			}
		}

		/// <summary>
		/// Get the name of the editor for displaying.
		/// </summary>
		public string Name
		{
			get
			{
				return Resources.OptionEditor_Name;
			}
		}

		/// <summary>
		/// Get the control of the editor.
		/// </summary>
		/// <returns></returns>
		public Control CreateControl()
		{
			return new OptionControl();
		}

		/// <summary>
		/// Get the editor's icon for displaying.
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				return Resources.HelpBookSmall;
			}
		}

		/// <summary>
		/// Saving the changes made by the user.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="stMessage"></param>
		/// <param name="failedControl"></param>
		/// <returns></returns>
		public bool Save(Control control, ref string stMessage, ref Control failedControl)
		{
			// control must be the OptionControl made by CreateControl; any other type throws
			// InvalidCastException.
			return ((OptionControl)control).Save(ref stMessage, ref failedControl);
		}

		#endregion // IOptionEditor2 Members

		/// <summary>
		/// OEM customization can be set to disable the WebHelp
		/// </summary>
		public bool IsVisible()
		{
			// The page is hidden only when DisableWebHelp exists and is true. A missing value
			// keeps it visible.
			if (((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("OnlineHelp", "DisableWebHelp") &&
				((IEngine3)APEnvironment.Engine).OEMCustomization.GetBoolValue("OnlineHelp", "DisableWebHelp"))
			{
				return false;
			}
			return true;
		}
	}
}
