/*
 * Presents two embedded version selection controls, one for undefined placeholders and one for
 * too-old placeholder resolutions, as a single IVersionSelectionControl. Each interface call is
 * forwarded to both children in that fixed order through one shared loop. Boolean answers are
 * OR-ed together, and the dictionaries returned by the children are merged into one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.LibManEditor.Placeholder.RequiredLibraries;
using PELTELOR.ElreVia.LibManEditor.Placeholder.UnboundPlaceholder;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.LibManEditor
{
	public class PlaceholderVersionSelectionControl : UserControl, IVersionSelectionControl2, IVersionSelectionControl
	{
		private delegate void GenericVersionSelectionControlAction(IVersionSelectionControl control);

		private readonly IVersionSelectionControl[] _embeddedVersionSelectionControls;
		private IContainer components;
		private UndefinedPlaceholderVersionSelectionControl _undefinedPlaceholdersControl;
		private TooOldPlaceholderResolutionsVersionSelectionControl _tooOldPlaceholdersControl;

		public PlaceholderVersionSelectionControl()
		{
			InitializeComponent();
			// Must come after InitializeComponent, because both fields are null until it creates
			// them; the array order also sets the call order.
			_embeddedVersionSelectionControls = new IVersionSelectionControl[] { _undefinedPlaceholdersControl, _tooOldPlaceholdersControl };
		}

		private void ProcessAllsVersionSelectionControls(GenericVersionSelectionControlAction action)
		{
			foreach (IVersionSelectionControl verSelControl in this._embeddedVersionSelectionControls)
			{
				action(verSelControl);
			}
		}

		public bool NewVersionAvailable(bool bAutomaticUpdate)
		{
			bool bNewVersionAvailable = false;
			ProcessAllsVersionSelectionControls((IVersionSelectionControl verSelControl) =>
			{
				// Uses OR instead of returning early, so every child is still asked; results false
				// and true give true.
				bNewVersionAvailable |= verSelControl.NewVersionAvailable(bAutomaticUpdate);
			});
			return bNewVersionAvailable;
		}

		public void Initialize()
		{
			ProcessAllsVersionSelectionControls((IVersionSelectionControl verSelControl) => verSelControl.Initialize());
		}

		public void Save()
		{
			ProcessAllsVersionSelectionControls((IVersionSelectionControl verSelControl) => verSelControl.Save());
		}

		public void Cancel()
		{
			ProcessAllsVersionSelectionControls((IVersionSelectionControl verSelControl) => verSelControl.Cancel());
		}

		public Dictionary<string, string> SetAllItemsToNewestVersion()
		{
			Dictionary<string, string> htResult = new Dictionary<string, string>();
			ProcessAllsVersionSelectionControls((IVersionSelectionControl verSelControl) =>
			{
				Dictionary<string, string> childResult = verSelControl.SetAllItemsToNewestVersion();
				if (childResult != null)
				{
					foreach (var current in childResult)
					{
						// A key returned by both children keeps the too-old control's value, since
						// that control runs second.
						htResult[current.Key] = current.Value;
					}
				}
			});
			// Returns null, not an empty dictionary, when both children returned null or nothing.
			if (!htResult.Any())
			{
				return null;
			}
			return htResult;
		}

		public System.Guid Provider => PlaceholderVersionSelectionControlProvider.GUID;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PlaceholderVersionSelectionControl));
			this._tooOldPlaceholdersControl = new TooOldPlaceholderResolutionsVersionSelectionControl();
			this._undefinedPlaceholdersControl = new UndefinedPlaceholderVersionSelectionControl();
			SuspendLayout();
			// 
			// _tooOldPlaceholdersControl
			// 
			resources.ApplyResources(this._tooOldPlaceholdersControl, "_tooOldPlaceholdersControl");
			this._tooOldPlaceholdersControl.Name = "_tooOldPlaceholdersControl";
			// 
			// _undefinedPlaceholdersControl
			// 
			resources.ApplyResources(this._undefinedPlaceholdersControl, "_undefinedPlaceholdersControl");
			this._undefinedPlaceholdersControl.Name = "_undefinedPlaceholdersControl";
			// 
			// PlaceholderVersionSelectionControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._tooOldPlaceholdersControl);
			this.Controls.Add(this._undefinedPlaceholdersControl);
			this.Name = "PlaceholderVersionSelectionControl";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
