/*
 * Shows the license containers that the accepting license providers report for a context as a
 * tree, with the details of a selected license and a drop-down of actions for a selected
 * container. Initialize chooses the providers and stores the context. Showing the form, or
 * releasing any key, then runs RefreshLicenses, which rebuilds the container-to-licenses map and
 * the tree and selects the first container. Selection changes go through RefreshProductInfo and
 * UpdateStates, which fill the detail boxes and rebuild the action menu from the selected
 * container's capabilities. The update wizard and the return, restore and borrow dialogs use the
 * shared map or the selected container, then call RefreshLicenses to reload.
 */
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LicenseManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace LicenseManager
{
	[AssociatedOnlineHelpTopic( "elrevia.chm::/_fenvavel_cmd_license_manager.htm" )]
	public partial class LicenseManagerDialog : Form
	{
		/// <summary>
		/// Builds the designer controls, then turns the three icon resources into bitmaps for the
		/// status picture boxes in the info panel.
		/// </summary>
		public LicenseManagerDialog()
		{
			InitializeComponent();

			this._greenPictureBox.Image = Bitmap.FromHicon( Properties.Resources.Green.Handle );
			this._yellowPictureBox.Image = Bitmap.FromHicon( Properties.Resources.Yellow.Handle );
			this._redPictureBox.Image = Bitmap.FromHicon( Properties.Resources.Red.Handle );
		}

		/// <summary>
		/// Supplies the providers and context that RefreshLicenses and the sub-dialogs read. A null
		/// context throws ArgumentNullException, and ApplicationException is thrown, naming the
		/// target, when no provider accepts it. On that failure _context keeps any earlier value.
		/// </summary>
		public void Initialize( ILicenseContext context )
		{
			if ( context == null )
			{
				throw new ArgumentNullException( "context" );
			}

			// Where is deferred, so the AcceptsTarget filter runs again each time _providers is
			// enumerated: here by Any, and later by every CollectLicenses call.
			this._providers = APEnvironment.CreateLicenseProviders().Where( provider => provider.AcceptsTarget( context ) );

			if ( this._providers == null || !this._providers.Any() )
			{
				throw new ApplicationException( string.Format( Properties.Resources.NoLicenseProviderFound, context.Target ) );
			}

			this._context = context;
		}

		/// <summary>
		/// The server name must be non-empty. Null firm codes are accepted and passed on to the
		/// update wizard unchanged.
		/// </summary>
		public void SetDefaultValues( string stDefaultLicenseServer, IEnumerable<uint> defaultFirmCodes )
		{
			if ( string.IsNullOrEmpty( stDefaultLicenseServer ) )
			{
				throw new ArgumentNullException( "stDefaultLicenseServer" );
			}

			DefaultLicenseServer = stDefaultLicenseServer;
			DefaultFirmCodes = defaultFirmCodes;
		}

		public string DefaultLicenseServer { get; private set; }

		public IEnumerable<uint> DefaultFirmCodes { get; private set; }

		/// <summary>
		/// An empty model gives the tree something to show until the first refresh runs on Shown.
		/// </summary>
		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );

			this._licensesView.Model = new LicensesModel();
		}

		/// <summary>
		/// Reloads everything from the providers. On any exception it shows the message and
		/// disables the update button, and the finally block always restores the cursor.
		/// </summary>
		private void RefreshLicenses()
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;

				this._containerToLicenses = CollectLicenses( this._providers, this._context );

				this._licensesView.Model = null;
				this._licensesView.Model = new LicensesModel( this._containerToLicenses );
				this._licensesView.ExpandAll();

				// The details and the menu are rebuilt for the new model before the first
				// container is selected below.
				RefreshProductInfo();
				UpdateStates();

				// Only the first root child is selected, and only when it is a ContainerNode.
				if ( this._licensesView.Model.Sentinel.ChildCount > 0 )
				{
					ContainerNode container = this._licensesView.Model.Sentinel.GetChild( 0 ) as ContainerNode;
					if ( container != null )
					{
						this._licensesView.GetViewNode( container ).Selected = true;
					}
				}

				this._updateLicensesButton.Enabled = true;
			}
			catch ( Exception ex )
			{
				APEnvironment.MessageService.Error(ex.Message, "LicenseManagerErrorRefreshLicenses");
				this._updateLicensesButton.Enabled = false;
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Walks every container of every provider and keeps only those that implement
		/// ILicenseContainer4 and return a non-null license list. For example, providers with 3 and
		/// 2 containers, one of which returns null licenses, give 4 entries. A container returned
		/// twice makes Add throw ArgumentException, which RefreshLicenses reports.
		/// </summary>
		private IDictionary<ILicenseContainer4, IEnumerable<ILicenseInfo>> CollectLicenses( IEnumerable<ILicenseProvider> providers, ILicenseContext context )
		{
			IDictionary<ILicenseContainer4, IEnumerable<ILicenseInfo>> result = new Dictionary<ILicenseContainer4, IEnumerable<ILicenseInfo>>();

			foreach ( var provider in providers )
			{
				foreach ( var container in provider.GetAllContainer( context ) )
				{
					var licenses = provider.GetAllLicenses( context, container );
					if ( licenses != null )
					{
						var container4 = container as ILicenseContainer4;
						if ( container4 != null )
						{
							result.Add( container4, licenses );
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Returns a container only when exactly one node is selected and its model node is a
		/// ContainerNode. With no selection, several selected nodes or a license node, it returns
		/// null.
		/// </summary>
		private ContainerNode SelectedContainer
		{
			get
			{
				if ( this._licensesView.SelectedNodes != null && this._licensesView.SelectedNodes.Count == 1 )
				{
					object node = this._licensesView.GetModelNode( this._licensesView.SelectedNodes[0] );

					return node as ContainerNode;
				}

				return null;
			}
		}

		/// <summary>
		/// Fills the twelve detail boxes from a single selected LicenseNode. Selecting a container,
		/// or having no selection, clears them.
		/// </summary>
		private void RefreshProductInfo()
		{
			LicenseNode licenseNode = null;
			if ( this._licensesView.SelectedNodes != null && this._licensesView.SelectedNodes.Count == 1 )
			{
				TreeTableViewNode node = this._licensesView.SelectedNodes[0];
				object modelNode = this._licensesView.GetModelNode( node );
				licenseNode = modelNode as LicenseNode;
			}

			if ( licenseNode != null )
			{
				this._nameTextBox.Text = licenseNode.Name;
				this._companyTextBox.Text = licenseNode.Company;
				this._unitCounterTextBox.Text = licenseNode.UnitCounter;
				this._licenseQuantityTextBox.Text = licenseNode.Quantity;
				this._usagePeriodTextBox.Text = licenseNode.UsagePeriod;
				this._featureMapTextBox.Text = licenseNode.FeatureMap;
				this._activationTimeTextBox.Text = licenseNode.ActivationTime;
				this._expirationTimeTextBox.Text = licenseNode.ExpirationTime;
				this._firmCodeTextBox.Text = licenseNode.FirmCode;
				this._productCodeTextBox.Text = licenseNode.ProductCode;
				this._descriptionTextBox.Text = licenseNode.Description;
				this._maintenanceTextBox.Text = licenseNode.Maintenance;
			}
			else
			{
				this._nameTextBox.Text = string.Empty;
				this._companyTextBox.Text = string.Empty;
				this._unitCounterTextBox.Text = string.Empty;
				this._licenseQuantityTextBox.Text = string.Empty;
				this._usagePeriodTextBox.Text = string.Empty;
				this._featureMapTextBox.Text = string.Empty;
				this._activationTimeTextBox.Text = string.Empty;
				this._expirationTimeTextBox.Text = string.Empty;
				this._firmCodeTextBox.Text = string.Empty;
				this._productCodeTextBox.Text = string.Empty;
				this._descriptionTextBox.Text = string.Empty;
				this._maintenanceTextBox.Text = string.Empty;
			}
		}

		/// <summary>
		/// Each capability flag of the selected container adds its action. When no container is
		/// selected, ?? false treats the flag as false. The refresh item is added regardless of
		/// selection.
		/// </summary>
		private ContextMenuStrip BuildContextMenu()
		{
			var menu = new ContextMenuStrip();

			// Blink
			if ( SelectedContainer?.Container.CanBlink ?? false )
			{
				menu.Items.Add(
					new ToolStripButton( Strings.Blink, null, ( sender, args ) =>
					{
						this.Cursor = Cursors.WaitCursor;
						((ILicenseContainer)SelectedContainer.Container).Blink();
						this.Cursor = Cursors.Default;
					} )
				);
			}

			// CmReturnLicense
			if ( SelectedContainer?.Container.CanReturnLicense ?? false )
			{
				menu.Items.Add(
					new ToolStripButton( Strings.LicenseManagerDialogCmReturnLicense, null, this.OnBtnReturnLicenseClick ) );
			}

			// CmRestoreLicense
			if ( SelectedContainer?.Container.CanRestoreLicense ?? false )
			{
				menu.Items.Add(
					new ToolStripButton( Strings.LicenseManagerDialogCmRestoreLicense, null, this.OnBtnRestoreLicenseClick ) );
			}

			// CmBorrowLicense
			if ( SelectedContainer?.Container.CanBorrowLicense ?? false )
			{
				menu.Items.Add(
					new ToolStripButton( Strings.LicenseManagerDialogCmBorrowLicense, null, this.OnBtnBorrowLicenseClick ) );
			}

			// RefreshContainer
			menu.Items.Add(
				new ToolStripButton( Strings.RefreshContainer, null, ( sender, args ) =>
				{
					this.RefreshLicenses();
				} ) );

			// OpenOptions
			var commandManager = APEnvironment.Engine.CommandManager;
			var commandManager3 = commandManager as ICommandManager3;
			if ( commandManager3 != null)
			{
				menu.Items.Add(
					new ToolStripButton( Strings.LicenseManagerDialogOpenOptions, null, ( sender, args ) =>
					{
						// Runs a command with a fixed id and argument through ICommandManager3,
						// then reloads the licenses.
						commandManager3.ExecuteCommand( Guid.Parse( "3E80809E-1BBE-4f49-8667-74991E16FE82" ), new string[] { "A7E88051-727D-4E4A-B670-04DEE77A127A" } );
						this.RefreshLicenses();
					} ) );
			}

			// dummy, to force the button to show the arrowdown
			if ( menu.Items.Count > 0)
			{
				var item = new ToolStripButton( "Dummy", null, null );
				item.Visible = false;
				menu.Items.Add( item );
				return menu;
			}

			return null;
		}

		/// <summary>
		/// The button is disabled while the wizard runs, and licenses are reloaded only when the
		/// wizard returns OK. EndOfBufferException is reported as a missing container, named after
		/// the selected container when it has a display name.
		/// </summary>
		private void _updateLicensesButton_Click( object sender, EventArgs e )
		{
			try
			{
				this._updateLicensesButton.Enabled = false;

				var dialog = new UpdateLicensesWizardDialog();
				dialog.Initialize( this._containerToLicenses, this.DefaultLicenseServer, this.DefaultFirmCodes, this._context );
				if ( dialog.ShowDialog( this ) == DialogResult.OK)
				{
					RefreshLicenses();
				}
			}
			catch ( PELTELOR.ElreVia.Core.Online.EndOfBufferException )
			{
				string message = "";
				if ( this.SelectedContainer != null && this.SelectedContainer.Container != null && !string.IsNullOrEmpty( this.SelectedContainer.Container.DisplayName ) )
				{
					message = string.Format( Strings.ContainerNotFound, this.SelectedContainer.Container.DisplayName );
				}
				else
				{
					message = "Container not found.";
				}

				APEnvironment.MessageService.Error( message, "UpdateLicenseDialog_InitException1" );
				return;
			}
			catch ( Exception ex )
			{
				APEnvironment.MessageService.Error(ex.Message, "UpdateLicenseDialog_InitException2");
			}
			finally
			{
				this._updateLicensesButton.Enabled = true;
			}
		}

		/// <summary>
		/// Borrowing reloads here, whereas return and restore reload inside their helper methods.
		/// </summary>
		private void OnBtnBorrowLicenseClick( object sender, EventArgs e )
		{
			Cursor.Current = Cursors.WaitCursor;
			BorrowLicense();
			RefreshLicenses();
			Cursor.Current = Cursors.Default;
		}

		private void BorrowLicense()
		{
			new BorrowLicenseDialog( this.SelectedContainer.Container ).ShowDialog();
		}

		private void OnBtnReturnLicenseClick( object sender, EventArgs e )
		{
			Cursor.Current = Cursors.WaitCursor;
			ReturnLicense();
			Cursor.Current = Cursors.Default;
		}

		private void ReturnLicense()
		{
			var dlg = new ReturnLicensesDialog();
			ContainerNode containerNode = this.SelectedContainer;
			// The container's licenses come from the map built by the last RefreshLicenses.
			dlg.Initialize( containerNode.Container, this._containerToLicenses[this.SelectedContainer.Container] );
			dlg.ShowDialog();

			RefreshLicenses();
		}

		private void OnBtnRestoreLicenseClick( object sender, EventArgs e )
		{
			Cursor.Current = Cursors.WaitCursor;
			RestoreLicense();
			Cursor.Current = Cursors.Default;
		}

		private void RestoreLicense()
		{
			var dlg = new RestoreLicensesDialog();
			ContainerNode containerNode = this.SelectedContainer;
			dlg.Initialize( this._context, containerNode.Container );
			dlg.ShowDialog();

			RefreshLicenses();
		}

		/// <summary>
		/// Releasing any key while the dialog has focus reloads all licenses.
		/// </summary>
		private void LicenseManagerDialog_KeyUp( object sender, KeyEventArgs e )
		{
			RefreshLicenses();
		}

		private void _licensesView_SelectionChanged( object sender, EventArgs e )
		{
			RefreshProductInfo();
			UpdateStates();
		}

		/// <summary>
		/// The menu is assigned even when null, and the drop-down button is enabled only when the
		/// menu has at least one item.
		/// </summary>
		private void UpdateStates()
		{
			var menu = BuildContextMenu();
			this._additionalFunctionsButton.Menu = menu;
			this._additionalFunctionsButton.Enabled = menu == null || menu.Items.Count == 0 ? false : true;

			this._updateLicensesButton.Refresh();
		}

		/// <summary>
		/// Refresh draws the dialog before RefreshLicenses collects licenses under the wait cursor.
		/// </summary>
		private void LicenseManagerDialog_Shown( object sender, EventArgs e )
		{
			Refresh();

			RefreshLicenses();
		}
	}
}
