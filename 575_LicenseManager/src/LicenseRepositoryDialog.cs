/*
 * Shows the user's stored license tickets in one tree and, for a single selected ticket, the
 * licenses fetched from the license server in a second tree, with read-only detail boxes for one
 * selected license. Tickets enter the repository by importing text files or pasting from the
 * clipboard, and leave it through the Delete key or the context menu; each such change calls
 * Reload, which rebuilds the ticket model and empties the license side. The mode decides on Load
 * which buttons accept or cancel, and in Select mode the caller reads SelectedLicenses after
 * ShowDialog to get the chosen ticket, license IDs and firm codes.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.ComponentModel;
using System.Resources;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;

namespace LicenseManager {
	/// <summary>
	/// Dialog for administrating license tickets.
	/// </summary>
	[AssociatedOnlineHelpTopic( "elrevia.chm::/_fenvavel_cmd_license_repository.htm" )]
	public partial class LicenseRepositoryDialog : Form {
		/// <summary>
		/// The ticket store shared by all handlers; every add or remove through it is followed by
		/// Reload so the tree matches its contents.
		/// </summary>
		private LicenseRepository _repository;
		/// <summary>
		/// Edit unless the mode constructor overwrites it; read on Load to configure buttons and in
		/// the close handler to pick the dialog result.
		/// </summary>
		private LicenseRepositoryMode _mode;
		/// <summary>
		/// Set to the default server gateway in the constructor and possibly replaced on Load by an
		/// OEM customization value.
		/// </summary>
		string _stUrlTicketInformation = String.Empty;
		// indicates if the selected ticket contains mixed codemeter- and cloud-containers
		private bool _bCurrentTicketMixed;

		/// <summary>
		/// Creates a new <see cref="LicenseRepositoryDialog"/>.
		/// </summary>
		public LicenseRepositoryDialog() {
			InitializeComponent();

			_repository = new LicenseRepository();
			_mode = LicenseRepositoryMode.Edit;
			_stUrlTicketInformation = LicenseHelper.DefaultLicenseServer + "/gateways/getTicketInformation.php";

			// Tool strip items take an Image, so the icon resources are converted into bitmaps
			// through their handles.
			copyToolStripMenuItem.Image = System.Drawing.Bitmap.FromHicon( Properties.Resources.EditCopy.Handle );
			pasteToolStripMenuItem.Image = System.Drawing.Bitmap.FromHicon( Properties.Resources.EditPaste.Handle );
			deleteToolStripMenuItem.Image = System.Drawing.Bitmap.FromHicon( Properties.Resources.Delete.Handle );
		}

		/// <summary>
		/// Creates a new <see cref="LicenseRepositoryDialog"/> for the given mode.
		/// </summary>
		/// <param name="mode">A <see cref="LicenseRepositoryMode"/> value.</param>
		internal LicenseRepositoryDialog( LicenseRepositoryMode mode ) : this() {
			// The chained parameterless constructor runs first and sets Edit, which this
			// assignment then replaces.
			_mode = mode;
		}

		/// <summary>
		/// Initializes the dialog by loading the user ticket repository. This method 
		/// must be called prior of calling <see cref="Form.ShowDialog()"/>.
		/// </summary>
		public void Initialize() {
			Reload();
		}

		/// <summary>
		/// Reload the license repository and the tree views.
		/// </summary>
		private void Reload() {
			// Replacing the model discards the old ticket tree; the license tree and detail boxes
			// are emptied because their content belonged to the previous ticket selection.
			_ttvTickets.Model = new TicketModel( _repository.Tickets );
			_ttvLicenses.Clear();
			ClearTextBoxes();
		}

		private void OnTtvTicketsSelectionChanged( object sender, EventArgs e ) {
			LoadLicenses();
			// The first license is preselected only when exactly one ticket is selected and the
			// lookup produced at least one license node, so the detail pane has something to show.
			if ( _ttvTickets.SelectedNodes != null && _ttvTickets.SelectedNodes.Count == 1 && _ttvLicenses.Nodes != null && _ttvLicenses.Nodes.Any() ) {
				_ttvLicenses.Nodes[0].Selected = true;
				_ttvLicenses.Nodes[0].Focus( 0 );
			}
		}

		/// <summary>
		/// Fetches the ticket information synchronously from the server under a wait cursor; zero
		/// or several selected tickets clear the license side instead. If the lookup returns null,
		/// the license tree and boxes are emptied and the error text is not shown.
		/// </summary>
		private void LoadLicenses() {
			TicketNode ticketNode = null;
			if ( _ttvTickets.SelectedNodes != null && _ttvTickets.SelectedNodes.Count == 1 ) {
				TreeTableViewNode node = _ttvTickets.SelectedNodes[0];
				ticketNode = _ttvTickets.GetModelNode( node ) as TicketNode;
			}
			else {
				_ttvLicenses.Clear();
				ClearTextBoxes();
			}
			
			if ( ticketNode != null ) {
				// Reset before every lookup so the flag of a previously selected ticket does not
				// carry over; it stays false when the lookup fails.
				_bCurrentTicketMixed = false;
				Cursor.Current = Cursors.WaitCursor;

				string stError;
				ITicketInformation ticketInfo = CodeMeterWeb.GetTicketInformation( ticketNode.TicketId, _stUrlTicketInformation, out stError );
				if ( ticketInfo != null ) {
					_ttvLicenses.Model = new LicenseModel( ticketInfo.TicketLicenses );

					// check if there are any cloud containers in the ticket
					foreach ( ITicketLicense license in ticketInfo.TicketLicenses ) {
						// Any license with an extended identification sets the flag; the loop
						// keeps running over the remaining licenses.
						if ( license.TicketIdentificationExt != null ) {
							// found a cloud container
							_bCurrentTicketMixed = true;
						}
					}
				}
				else {
					_ttvLicenses.Clear();
					ClearTextBoxes();
				}
				Cursor.Current = Cursors.Default;
			}
			else {
				_ttvLicenses.Clear();
			}
		}

		private void OnLicenseRepositoryDialogLoad( object sender, EventArgs e ) {
			// In Select mode Enter triggers the Select button; in Edit mode both Enter and Escape
			// go to the Close button, which stays the only visible way out.
			switch ( _mode ) {
				case LicenseRepositoryMode.Edit:
					CancelButton = _btnClose;
					AcceptButton = _btnClose;
					_btnSelect.Visible = false;
					break;
				case LicenseRepositoryMode.Select:
					_btnSelect.Visible = true;
					AcceptButton = _btnSelect;
					CancelButton = _btnClose;
					break;
			}
			// Preselects the first ticket so the license pane is filled as soon as the dialog
			// opens.
			if ( _ttvTickets.Nodes != null && _ttvTickets.Nodes.Any() ) {
				_ttvTickets.Nodes[0].Selected = true;
				_ttvTickets.Nodes[0].Focus( 0 );
			}
			// This override is read after the first ticket is preselected above; a missing,
			// non-string or empty value keeps the current URL.
			if ( APEnvironment.Engine.OEMCustomization.HasValue( "LicenseManager", "URLTicketInformation" ) ) {
				string stUrl = APEnvironment.Engine.OEMCustomization.GetValue( "LicenseManager", "URLTicketInformation" ) as string;
				if ( !string.IsNullOrEmpty( stUrl ) ) {
					_stUrlTicketInformation = stUrl;
				}
			}
		}

		/// <summary>
		/// Returns the licenses selected by the user. Should only be called after <see cref="Form.ShowDialog()"/>.
		/// </summary>
		internal ILicenseRepositoryResult SelectedLicenses { get { return GetResult(); } }

		/// <summary>
		/// Returns null unless exactly one ticket and at least one license are selected. Walks the
		/// top-level license nodes, putting each license ID into the selected or unselected list
		/// and adding the firm codes of selected licenses to a set so duplicates collapse. Example:
		/// licenses 1, 2, 3 with 1 and 3 selected, each having firm code 10, give selected [1, 3],
		/// unselected [2] and firm codes {10}.
		/// </summary>
		private ILicenseRepositoryResult GetResult() {
			TicketNode ticketNode = null;
			if ( _ttvTickets.SelectedNodes != null && _ttvTickets.SelectedNodes.Count == 1 ) {
				TreeTableViewNode node = _ttvTickets.SelectedNodes[0];
				ticketNode = _ttvTickets.GetModelNode( node ) as TicketNode;
			}
			if ( ticketNode != null ) {
				if ( _ttvLicenses.SelectedNodes != null && _ttvLicenses.SelectedNodes.Count > 0 ) {
					LicenseRepoNode licRepoNode = null;
					LList<int> selectedLicenses = new LList<int>();
					LList<int> unSelectedLicenses = new LList<int>();
					LHashSet<uint> firmCodes = new LHashSet<uint>();
					if ( _ttvLicenses.SelectedNodes.Count > 0 ) {
						for ( int i = 0; i < _ttvLicenses.Nodes.Count; i++) {
							TreeTableViewNode node = _ttvLicenses.Nodes[i];
							licRepoNode = _ttvLicenses.GetModelNode( node ) as LicenseRepoNode;
							if ( node.Selected ) {
								selectedLicenses.Add( licRepoNode.LicenseId );
								foreach ( uint firmCode in licRepoNode.TicketLicense.LicensingSystems.Select( p => p.FirmCode ) ) {
									firmCodes.Add( firmCode );
								}
							}
							else {
								unSelectedLicenses.Add( licRepoNode.LicenseId );
							}
						}
					}
					else {
						foreach ( TreeTableViewNode node in _ttvLicenses.Nodes ) {
							licRepoNode = _ttvLicenses.GetModelNode( node ) as LicenseRepoNode;
							selectedLicenses.Add( licRepoNode.LicenseId );
							foreach ( uint firmCode in licRepoNode.TicketLicense.LicensingSystems.Select( p => p.FirmCode ) ) {
								firmCodes.Add( firmCode );
							}
						}
					}
					// The mixed flag comes from the most recent LoadLicenses call, so it describes
					// the ticket whose licenses are shown.
					return new LicenseRespositoryResult( ticketNode.TicketId, selectedLicenses, unSelectedLicenses, firmCodes, _bCurrentTicketMixed );
				}
				else {
					return null;
				}
			}
			return null;
		}

		private void OnTtvLicensesSelectionChanged( object sender, EventArgs e ) {
			LicenseRepoNode licenseRepoNode = null;
			// The detail boxes describe a single license; zero or several selected licenses empty
			// them.
			if ( _ttvLicenses.SelectedNodes != null && _ttvLicenses.SelectedNodes.Count == 1 ) {
				TreeTableViewNode node = _ttvLicenses.SelectedNodes[0];
				licenseRepoNode = _ttvLicenses.GetModelNode( node ) as LicenseRepoNode;
			}
			if ( licenseRepoNode != null ) {
				_nameTextBox.Text = licenseRepoNode.Name;
				_itemNumberTextBox.Text = licenseRepoNode.ItemNumber;
				// Boolean values are shown as fixed English text rather than resource strings.
				_returnAllowedTextBox.Text = licenseRepoNode.ReturnAllowed ? "Yes" : "No";
				_canBeActivatedTextBox.Text = licenseRepoNode.CanBeActivated ? "Yes" : "No";
				_activationQuantityTextBox.Text = licenseRepoNode.ActivationCount.ToString();
				_activationDateTextBox.Text = licenseRepoNode.ActivationDate;
				_containerSerialTextBox.Text = licenseRepoNode.ContainerSerial;
				_commentTextBox.Text = licenseRepoNode.Comment;
				_firmCodesTextBox.Text = licenseRepoNode.FirmCodes;
				_activationStatusTextBox.Text = licenseRepoNode.ActivationStatus;
			}
			else {
				ClearTextBoxes();
			}
		}

		private void ClearTextBoxes() {
			_nameTextBox.Text = String.Empty;
			_itemNumberTextBox.Text = String.Empty;
			_returnAllowedTextBox.Text = String.Empty;
			_canBeActivatedTextBox.Text = String.Empty;
			_activationQuantityTextBox.Text = String.Empty;
			_activationDateTextBox.Text = String.Empty;
			_containerSerialTextBox.Text = String.Empty;
			_commentTextBox.Text = String.Empty;
			_firmCodesTextBox.Text = String.Empty;
			_activationStatusTextBox.Text = String.Empty;
		}

		/// <summary>
		/// Runs after the button has applied its own Cancel result to the form, so the value set
		/// here wins: OK in Edit mode, Cancel in Select mode.
		/// </summary>
		private void OnBtnOkClick( object sender, EventArgs e ) {
			switch ( _mode ) {
				case LicenseRepositoryMode.Edit:
					this.DialogResult = DialogResult.OK;
					break;
				case LicenseRepositoryMode.Select:
					this.DialogResult = DialogResult.Cancel;
					break;
			}
		}

		private void OnBtnSelectClick( object sender, EventArgs e ) {
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Every chosen file is tried; the names of files that failed are gathered into one
		/// information message shown after a single Reload.
		/// </summary>
		private void OnBtnImportClick( object sender, EventArgs e ) {
			if ( _ofdTickets.ShowDialog() == DialogResult.OK ) {
				LStringBuilder sb = null;
				foreach ( string stFile in _ofdTickets.FileNames ) {
					if ( !ImportBulkFile( stFile ) ) {
						if ( sb == null ) {
							sb = new LStringBuilder();
						}
						sb.AppendLine( Path.GetFileName( stFile ) );
					}
				}
				Reload();

				if ( sb != null && sb.Length > 0 ) {
					APEnvironment.MessageService.Information( string.Format( Properties.Resources.ErrorDuringImportText, sb.ToString() ), "LicenseRepoErrorDuringImport" );
				}
			}
		}

		/// <summary>
		/// Reads the file as UTF-8 lines, splits each line on semicolons and adds only tokens of
		/// exactly 29 characters; other tokens are skipped without counting as a failure. Returns
		/// false if the file is missing, reading throws, or any AddTicket returns false, and true
		/// for an empty file. Example: the line "X;Y" with X of 29 characters adds X and ignores Y.
		/// </summary>
		private bool ImportBulkFile( string stFile ) {
			bool bRet = true;
			if ( AuthFile.Exists( stFile ) ) {
				try {
					string[] stLines = AuthFile.ReadAllLines( stFile, Encoding.UTF8 );
					if ( stLines != null && stLines.Any() ) {
						foreach ( string stLine in stLines ) {
							foreach ( string stTicket in stLine.Split( ';' ) ) {
								int iLength = stTicket.Length;
								// Only a length of 29 passes, so tokens with surrounding spaces
								// fail this test and are skipped.
								if ( iLength != 20 && iLength == 29 ) {
									bRet &= _repository.AddTicket( stTicket );
								}
							}
						}
					}
				}
				catch ( Exception ) {
					bRet = false;
				}
			}
			else {
				bRet = false;
			}

			return bRet;
		}

		/// <summary>
		/// Delete removes all selected tickets, not just the focused one.
		/// </summary>
		private void OnTtvTicketsKeyDown( object sender, KeyEventArgs e ) {
			if ( e.KeyCode == Keys.Delete ) {
				DeleteTicket();
			}
		}

		private void DeleteTicket() {
			TicketNode ticketNode = null;
			// Each selected ticket is removed from the repository first, and the tree is rebuilt
			// once at the end.
			if ( _ttvTickets.SelectedNodes != null && _ttvTickets.SelectedNodes.Count >= 1 ) {
				foreach ( TreeTableViewNode node in _ttvTickets.SelectedNodes ) {
					ticketNode = _ttvTickets.GetModelNode( node ) as TicketNode;
					_repository.RemoveTicket( ticketNode.TicketId );
				}
				Reload();
			}
		}

		private void OnLicenseRepositoryDialogKeyDown( object sender, KeyEventArgs e ) {
			// The form sees this key before the focused control because KeyPreview is set, so
			// pasting works from any control; Modifiers must equal Control alone, so Ctrl+Shift+V
			// is ignored.
			if ( e.Modifiers == Keys.Control && e.KeyCode == Keys.V ) {
				PasteTicket();
			}
		}

		/// <summary>
		/// Pasted text is not length-filtered; each piece goes to AddTicket as is, and Reload runs
		/// if at least one add succeeded. Splitting happens only when the text contains CRLF, so
		/// "T1\r\nT2\r\n" gives T1 and T2, while text with bare LF breaks is passed as one ticket.
		/// </summary>
		private void PasteTicket() {
			if ( Clipboard.ContainsText( TextDataFormat.Text ) ) {
				string stClipboard = Clipboard.GetText( TextDataFormat.Text );
				try {
					// we can paste multiple tickets
					string[] stTickets = null;
					if ( stClipboard.Contains( "\r\n" ) ) {
						stTickets = stClipboard.Split( new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries );
					}
					else {
						stTickets = new string[] { stClipboard };
					}

					bool bSucceeded = false;
					foreach ( string stTicket in stTickets ) {
						bSucceeded |= _repository.AddTicket( stTicket );
					}

					if ( bSucceeded ) {
						Reload();
					}
				}
				catch {
					// Nothing to do since we didn't paste a ticket number,
					// but there is no convenient way to check the clipboard format
					// without getting the real error, so we catch all.
				}
			}
		}

		private void OnContextMenuOpening( object sender, System.ComponentModel.CancelEventArgs e ) {
			// Paste is always enabled; Copy and Delete are enabled only while exactly one ticket
			// is selected.
			foreach (ToolStripMenuItem item in _contextMenu.Items) { 
				// Copy and delete are only available if exactly one ticket is selected.
				if ( _ttvTickets.SelectedNodes != null && _ttvTickets.SelectedNodes.Count == 1 ) {
					if ( item == copyToolStripMenuItem || item == deleteToolStripMenuItem ) {
						item.Enabled = true;
						continue;
					}
				}
				if ( item == pasteToolStripMenuItem ) {
					item.Enabled = true;
				}
				else {
					item.Enabled = false;
				}
			}
		}

		private void OnCopyToolStripMenuItemClick( object sender, EventArgs e ) {
			if ( _ttvTickets.SelectedNodes != null && _ttvTickets.SelectedNodes.Count == 1 ) {
				TreeTableViewNode node = _ttvTickets.SelectedNodes[0];
				TicketNode ticketNode = _ttvTickets.GetModelNode( node ) as TicketNode;
				// Copies just the ticket ID text, in the same form that PasteTicket accepts back.
				Clipboard.SetText( ticketNode.TicketId );
			}
		}

		private void OnPasteToolStripMenuItemClick( object sender, EventArgs e ) {
			PasteTicket();
		}

		private void OnDeleteToolStripMenuItemClick( object sender, EventArgs e ) {
			DeleteTicket();
		}
	}
}
