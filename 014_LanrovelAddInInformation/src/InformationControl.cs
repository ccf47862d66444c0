/*
 * Shows a warning icon beside a panel that stacks one control per warning section, and offers
 * itself to the add-in host as its page. Initialize must be called once after construction to fill
 * the panel; Dispose later disposes whatever section controls the panel still holds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.HelpManager.Contracts.Model;
using Lanrovel.GUI.HelpManager;
using Lanrovel.Gui.Common;

namespace Lanrovel.AddIn.Information
{
	[HelpContextType(HelpTargetContext.AddInPage)]
	[HelpDialogReferenceName("HI_00000031")]
	public partial class InformationControl : BasicDialogHelpControl, IAddInControl
	{
		public InformationControl()
		{
			InitializeComponent();
		}


		#region IAddInControl members

		public Control AddInControl
		{
			get { return this; }
		}

		public IAddInControlDescription AddInControlDescription { get; private set; }

		#endregion


		#region Public methods

		public void OnShowAddInControl()
		{
		}


		public void OnHideAddInControl()
		{
		}


		public void Initialize(IAddInControlDescription addInControlDescription, IEnumerable<IWarningSection> warningSections)
		{
			AddInControlDescription = addInControlDescription;

			pictureBoxWarningImage.Image = CommonResources.ImageWarning;
			// Sections are stacked top to bottom: each goes at the running y, which then grows by
			// its height, so section heights 40 and 25 give positions 0 and 40.
			int y = 0;
			foreach (IWarningSection warningSection in warningSections)
			{
				Control sectionControl = warningSection.CreateSectionControl();
				this.panelSectionContainer.Controls.Add(sectionControl);
				sectionControl.Location = new Point(0, y);
				y += sectionControl.Height;
			}
		}

		#endregion
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The section controls come from the warning sections, so each one still in the
				// panel is disposed here along with the control.
				foreach (Control control in panelSectionContainer.Controls)
				{
					IDisposable disposable = control as IDisposable;
					if (disposable != null)
						disposable.Dispose();
				}

				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
