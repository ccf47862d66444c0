using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.IECTextEditor
{

	/// <summary>
	/// Adds an option page with text editor settings (tabs, folding, syntax highlighting etc.)
	/// </summary>
	[TypeGuid("{211EC2BB-7F59-40d1-929D-69586118E71B}")]
	public class OptionEditor : IOptionEditor
	{
		#region IOptionEditor Members

		/// <summary>
		/// <see cref="IOptionEditor.OptionRoot"/>
		/// </summary>
		public OptionRoot OptionRoot
		{
			// The page is listed under the common option root, the same root OptionsHelper writes
			// its values to.
			get { return OptionRoot.COMMON; }
		}

		/// <summary>
		/// <see cref="IOptionEditor.LargeIcon"/>
		/// </summary>
		public Icon LargeIcon
		{
			// There is no separate large icon, so the small one is reused.
			get { return SmallIcon; }
		}

		/// <summary>
		/// <see cref="IOptionEditor.Description"/>
		/// </summary>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OptionEditor_Description"); }
		}

		/// <summary>
		/// <see cref="IOptionEditor.Name"/>
		/// </summary>
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OptionEditor_Name"); }
		}

		/// <summary>
		/// <see cref="IOptionEditor.CreateControl"/>
		/// </summary>
		public Control CreateControl()
		{
			// A new control is built for each call. Save relies on getting back a control made
			// here.
			return new OptionControl();
		}

		/// <summary>
		/// <see cref="IOptionEditor.SmallIcon"/>
		/// </summary>
		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.IECTextEditor.Resources.TextEditor.ico"); }
		}

		/// <summary>
		/// <see cref="IOptionEditor.Save"/>
		/// </summary>
		public bool Save(Control control, ref string stMessage, ref Control failedControl)
		{
			// The cast throws InvalidCastException if the control was not created by
			// CreateControl.
			return ((OptionControl)control).Save(ref stMessage, ref failedControl);
		}

		#endregion
	}
}
