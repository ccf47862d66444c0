/*
 * Defines two tool commands, one opening the license manager and one the license repository. Both
 * report the same category, are hidden in context menus, are always enabled and take no batch
 * arguments. Running either without a frame form raises the interactive-only exception. The
 * license manager command first shows a selection wizard. Only on OK does it build its dialog from
 * the wizard's Context, apply the default server and firm codes, and show it modally over the
 * frame form.
 */
using System;

using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using LicenseManager.Properties;
using System.Drawing;

namespace LicenseManager
{
	#region LicenseManagerCommand
	/// <summary>
	/// The command to open the license manager
	/// </summary>
	[TypeGuidAttribute("{6B980099-A6E4-429b-9F64-C2C5191F2440}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_license_manager.htm")]
	public class LicenseManagerCommand : IStandardCommand
	{
        /// <summary>
        /// Same value as the category in LicenseRepositoryCommand, so both commands report one
        /// category.
        /// </summary>
        private static readonly Guid GUID_INSTALLATIONCOMMANDCATEGORY = new Guid("{5D307819-752A-4ea4-BCAC-D96D23491133}");

        /// <summary>
        /// Category and command words for batch invocation, i.e. 'tools licensemanager'.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[]
		{
			// category = Tools
			"tools", 
			// command = LicenseManager
			"licensemanager",
		};
        #region ICommand
        public string[] CreateBatchArguments()
		{
			return new string[] {};
		}

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}
        public Guid Category
		{
			get
			{
				return GUID_INSTALLATIONCOMMANDCATEGORY;
			}
		}

		public string Name
		{
			get
			{
				return Resources.LicenseManagerCommandName;
			}
		}

		public string Description
		{
			get
			{
				return Resources.LicenseManagerCommandDescription;
			}
		}

		public string ToolTipText
		{
			get
			{
				return this.Name;
			}
		}

		public Icon SmallIcon
		{
			get
			{
				// Loads the icon from resources on each access, and LargeIcon repeats this same
				// call.
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "LicenseManager.Resources.LicenseManager.ico");
			}
		}

		public Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}

		public bool Enabled
		{
			get
			{
				return true;
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			// Visible only outside context menus.
			return !bContextMenu;
		}

        public string[] BatchCommand
		{
			get
			{
                return LicenseManagerCommand.BATCH_COMMAND;
			}
		}

		/// <summary>
		/// Checks run in order: null arguments, then any argument at all, then a missing frame
		/// form. Each check throws before any dialog opens.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}
			if (arguments.Length != 0)
			{
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			}
			if (APEnvironment.FrameForm == null)
			{
                throw new BatchInteractiveException(this.BatchCommand);
			}
			
			// create the new wizard dialog
            LicenseManagerSelectionWizardDialog dlg = new LicenseManagerSelectionWizardDialog();


            // show the wizard dialog and open the license manager on success
            if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                // Initialize receives the wizard's Context and runs before SetDefaultValues, and
                // both run before ShowDialog.
                LicenseManagerDialog licenseManager = new LicenseManagerDialog();
                licenseManager.Initialize(dlg.Context);

                // The server and firm codes come from the OEM customization when it has them,
                // otherwise from the built-in defaults in LicenseHelper.
                licenseManager.SetDefaultValues(LicenseHelper.DefaultLicenseServer,LicenseHelper.DefaultFirmCodes);

                licenseManager.ShowDialog(APEnvironment.FrameForm);
            }
		
		}
		#endregion

	}

	#endregion

	#region LicenseRepositoryCommand
	/// <summary>
	/// The command to open the license repository
	/// </summary>
	[TypeGuidAttribute("{2CE5552C-3F08-4FE4-BD85-E76D04C89A27}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_license_repository.htm")]
	public class LicenseRepositoryCommand : IStandardCommand
	{
        private static readonly string[] BATCH_COMMAND = new string[]
		{
			// category = Tools
			"tools", 
			// command = LicenseRepository
			"licenserepository",
		};
        /// <summary>
        /// Same category as LicenseManagerCommand.
        /// </summary>
        private static readonly Guid GUID_INSTALLATIONCOMMANDCATEGORY = new Guid("{5D307819-752A-4ea4-BCAC-D96D23491133}");

        #region ICommand
        public string[] CreateBatchArguments()
		{
			return new string[] { };
		}

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get
			{
				return GUID_INSTALLATIONCOMMANDCATEGORY;
			}
		}

		public string Name
		{
			get
			{
				return Resources.LicenseRepositoryCommandName;
			}
		}

		public string Description
		{
			get
			{
				return Resources.LicenseRepositoryCommandDescription;
			}
		}

		public string ToolTipText
		{
			get
			{
				return this.Name;
			}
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
			get
			{
				return this.SmallIcon;
			}
		}

		public bool Enabled
		{
			get
			{
				return true;
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}

		public string[] BatchCommand
		{
			get
			{
                return LicenseRepositoryCommand.BATCH_COMMAND;
			}
		}

		public void ExecuteBatch(string[] arguments)
		{
			// Same argument and frame-form checks as LicenseManagerCommand.ExecuteBatch.
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}
			if (arguments.Length != 0)
			{
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			}
			if (APEnvironment.FrameForm == null)
			{
                throw new BatchInteractiveException(this.BatchCommand);
			}


            // Opens directly with no wizard. Initialize runs before ShowDialog, which here is
            // called without an owner window.
            LicenseRepositoryDialog dialog = new LicenseRepositoryDialog();
            dialog.Initialize();
			dialog.ShowDialog();
		}
		#endregion

	}

	#endregion
}
