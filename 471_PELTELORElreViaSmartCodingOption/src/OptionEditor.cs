/*
 * Registers the smart coding page with the options dialog. It supplies the page's name,
 * description and icon from the engine's resources, creates an OptionControl, and forwards Save to
 * that control.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;

namespace PELTELOR.ElreVia.SmartCodingOptions
{
	[TypeGuidAttribute("{98815861-1B10-4dc6-817D-FFB624A48A79}")]
	public class OptionEditor : IOptionEditor
	{
		#region Properties...
		
		/// <summary>
		/// This is the per-user root, the same one OptionsHelper reads and writes.
		/// </summary>
		public OptionRoot OptionRoot
		{
			get { return OptionRoot.CurrentUser; }
		}
		
		#endregion
		
		#region IOptionEditor...
		
		/// <summary>
		/// Reuses the small icon rather than loading a separate large one.
		/// </summary>
		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}
		
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Description"); }
		}
		
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Name"); }
		}
		
		public Control CreateControl()
		{
			return (Control)new OptionControl();
		}
		
		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.SmartCodingOptions.Resources.SmartCodingSmall.ico"); }
		}

		/// <summary>
		/// The control must be one returned by CreateControl, because any other type fails this
		/// cast.
		/// </summary>
		public bool Save(Control control, ref string stMessage, ref Control failedControl)
		{
			return ((OptionControl)control).Save(ref stMessage, ref failedControl);
		}
		
		#endregion
	}
}
