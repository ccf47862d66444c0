/*
 * Implements a start page that is docked as a document view. It offers links to create a project,
 * open one from disk or from a PLC, and a clickable list of recent project paths. It also has two
 * option checkboxes and a web view that shows the news page. Once the window handle exists,
 * OnHandleCreated builds the web view, reads the options and builds the list rows. After that, a
 * 250 ms designer timer calls UpdatePickListItems, which rebuilds the rows only when the pick
 * list's Version changes or the panel was resized. Each child control of a row holds a
 * PickListItemData in its Tag, and the mouse and click handlers use it to find the row and the
 * pick-list entry. The COM host members hand an IAuthenticate to a browser so that it can ask for
 * proxy credentials.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.FileCommands;
using PELTELOR.ElreVia.FileCommands.Properties;
using ELREVIA.WebView2Wrapper;
using Microsoft.Win32;

namespace PELTELOR.ElreVia.BasicOperatingMode
{
	[TypeGuid("{E67159C8-218E-4d57-B832-16CF6703FE56}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_start_page.htm")]
	[AssociatedOnlineHelpTopic("core.frame.view.chm::/start_page.htm")]
	public partial class StartPageView : UserControl, IView, ICloseViewOnClose, IOleClientSite, IServiceProvider, IAuthenticate, IDocHostUIHandler
	{
        #region Constants

        /// <summary>
        /// HRESULT values returned to COM callers by the host interface methods below. QueryService
        /// uses INET_E_DEFAULT_ACTION to tell the caller to fall back to its own handling.
        /// </summary>
        private const int S_OK = 0;
        private const uint E_NOTIMPL = 0x80004001;
        private const int E_FAIL = -2147467259;
        private const int INET_E_DEFAULT_ACTION = -2146697199;

        /// <summary>
        /// Bit flags for DOCHOSTUIINFO.dwFlags. Of these, only DOCHOSTUIFLAG_NO3DBORDER is used, in
        /// GetHostInfo.
        /// </summary>
        private const uint DOCHOSTUIFLAG_DIALOG = 0x00000001;
        private const uint DOCHOSTUIFLAG_DISABLE_HELP_MENU = 0x00000002;
        private const uint DOCHOSTUIFLAG_NO3DBORDER = 0x00000004;
        private const uint DOCHOSTUIFLAG_SCROLL_NO = 0x00000008;
        private const uint DOCHOSTUIFLAG_DISABLE_SCRIPT_INACTIVE = 0x00000010;
        private const uint DOCHOSTUIFLAG_OPENNEWWIN = 0x00000020;
        private const uint DOCHOSTUIFLAG_DISABLE_OFFSCREEN = 0x00000040;
        private const uint DOCHOSTUIFLAG_FLAT_SCROLLBAR = 0x00000080;
        private const uint DOCHOSTUIFLAG_DIV_BLOCKDEFAULT = 0x00000100;
        private const uint DOCHOSTUIFLAG_ACTIVATE_CLIENTHIT_ONLY = 0x00000200;
        private const uint DOCHOSTUIFLAG_OVERRIDEBEHAVIORFACTORY = 0x00000400;
        private const uint DOCHOSTUIFLAG_CODEPAGELINKEDFONTS = 0x00000800;
        private const uint DOCHOSTUIFLAG_URL_ENCODING_DISABLE_UTF8 = 0x00001000;
        private const uint DOCHOSTUIFLAG_URL_ENCODING_ENABLE_UTF8 = 0x00002000;
        private const uint DOCHOSTUIFLAG_ENABLE_FORMS_AUTOCOMPLETE = 0x00004000;
        private const uint DOCHOSTUIFLAG_ENABLE_INPLACE_NAVIGATION = 0x00010000;
        private const uint DOCHOSTUIFLAG_IME_ENABLE_RECONVERSION = 0x00020000;
        private const uint DOCHOSTUIFLAG_THEME = 0x00040000;
        private const uint DOCHOSTUIFLAG_NOTHEME = 0x00080000;
        private const uint DOCHOSTUIFLAG_NOPICS = 0x00100000;
        private const uint DOCHOSTUIFLAG_NO3DOUTERBORDER = 0x00200000;
        private const uint DOCHOSTUIFLAG_DISABLE_EDIT_NS_FIXUP = 0x00400000;
        private const uint DOCHOSTUIFLAG_LOCAL_MACHINE_ACCESS_CHECK = 0x00800000;
        private const uint DOCHOSTUIFLAG_DISABLE_UNTRUSTEDPROTOCOL = 0x01000000;

        /// <summary>
        /// Double-click behaviours for DOCHOSTUIINFO.dwDoubleClick. GetHostInfo uses the default.
        /// </summary>
        private const uint DOCHOSTUIDBLCLK_DEFAULT = 0;
        private const uint DOCHOSTUIDBLCLK_SHOWPROPERTIES = 1;
        private const uint DOCHOSTUIDBLCLK_SHOWCODE = 2;

        #endregion

        #region Constructor

        /// <summary>
        /// The designer layout is built first. Then the embedded HTML page is read into the
        /// readonly _loadingErrorHtml, which can only be assigned here. OnHandleCreated later
        /// passes it to the web view wrapper as the page to show when a load fails. The resource
        /// must be embedded in this assembly under exactly this name.
        /// </summary>
        public StartPageView()
        {
            InitializeComponent();
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("PELTELOR.ElreVia.FileCommands.Resources.NoConnection.htm"))
            {
                // Rewinds the stream so that ReadToEnd returns the whole page.
                stream.Position = 0L;
                using (StreamReader reader = new StreamReader(stream))
                {
                    _loadingErrorHtml = reader.ReadToEnd();
                }
            }
        }

        #endregion

		#region IView

		/// <summary>
		/// The host embeds the view itself, so the view returns its own control.
		/// </summary>
		public Control Control
		{
			get { return this; }
		}

		/// <summary>
		/// The page has no extra panes.
		/// </summary>
		public Control[] Panes
		{
			get { return null; }
		}

		public string Caption
		{
			get { return Resources.StartPageName; }
		}

		public string Description
		{
			get { return Resources.StartPageDescription; }
		}

		public Icon SmallIcon
		{
			// The icon is loaded through the engine's resource manager. LargeIcon returns this
			// same icon.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.FileCommands.Resources.StartPageSmall.ico"); }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		/// <summary>
		/// No standard command is handled here, so ExecuteStandardCommand does nothing.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}

		#region Docking

		/// <summary>
		/// The page can only be docked in the document area.
		/// </summary>
		public DockingPosition DefaultDockingPosition
		{
			get { return DockingPosition.Document; }
		}

		public DockingPosition PossibleDockingPositions
		{
			get { return DockingPosition.Document; }
		}

		#endregion

		#endregion

        #region Methods

        /// <summary>
        /// Set-up needs a window handle, so it runs here rather than in the constructor. The
        /// wrapper factory may return null; the page then has no browser, but the links, list and
        /// checkboxes still work, and the last line skips the news URL.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            _webBrowser = APEnvironment.CreateWebView2Wrapper();
            if (_webBrowser != null)
            {
                _webBrowser.PageLoadErrorHtml = _loadingErrorHtml;
                _panelWebView2.Controls.Add(_webBrowser.Control);
                // The Fill dock makes the browser follow later resizes of _panelWebView2.
                _webBrowser.Control.Size = _panelWebView2.Size;
                _webBrowser.Control.Dock = DockStyle.Fill;
            }

            // The engine keeps this handler until OnHandleDestroyed removes it. Every subscription
            // here needs that matching removal.
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;

            // The header shows the profile name. An OEM value named "Icon" replaces the default
            // logo, but only if it really is an Icon; any other type is ignored by the as cast.
            _versionLabel.Text = APEnvironment.ProfileName;
            if (APEnvironment.Engine.OEMCustomization.HasValue(null, "Icon"))
            {
                Icon icon = APEnvironment.Engine.OEMCustomization.GetValue(null, "Icon") as Icon;
                if (icon != null)
                {
                    _iconPictureBox.Image = Bitmap.FromHicon(icon.Handle);
                }
            }
            // Setting Checked to a new value raises CheckedChanged, and the handlers then write
            // that same value back to OptionsHelper, so nothing changes.
            _closePageAfterProjectLoadCheckBox.Checked = OptionsHelper.CloseStartPageAfterProjectLoad;
            _showPageOnStartupCheckBox.Checked = (OptionsHelper.AtStartup == AtStartup2.ShowStartPage);
            // _currentPickListVersion starts at -1, so this first call normally sees a changed
            // version and builds the rows.
            UpdatePickListItems(false);

            // Open News-Page
            _webBrowser?.OpenUrl(OptionsHelper.NewsPage);
        }

        /// <summary>
        /// Closes the start page when a project becomes primary and the option is set. A null
        /// newProject means no project is primary, and the page stays open.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (newProject != null && OptionsHelper.CloseStartPageAfterProjectLoad)
            {
                APEnvironment.Engine.Frame.CloseView(this);
            }
        }

        /// <summary>
        /// The flag makes timer ticks that arrive after this point skip rebuilding rows on a
        /// control that no longer has a handle.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            APEnvironment.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
            _handleDestroyed = true;
        }

        private bool _handleDestroyed;

		/// <summary>
		/// Rebuilds the recent-project rows from the pick list, but only if its Version differs
		/// from the last one seen or the caller reports a resize. All old rows are unhooked,
		/// removed and disposed first. New rows are then cloned from the master row made in the
		/// designer, 22 pixels apart. Rows are added until the next one would go past the bottom of
		/// _bigPanel1.
		/// </summary>
		private void UpdatePickListItems(bool sizeChanged)
        {
            bool listChanged = (_currentPickListVersion != OptionsHelper.PickList.Version);
            _currentPickListVersion = OptionsHelper.PickList.Version;
            if (sizeChanged || listChanged)
            {
                // Detaches the handlers that were attached in the loop at the end before each old
                // panel is removed and disposed.
                foreach (Panel panel in _pickListPanels)
                {
                    panel.MouseEnter -= OnPickListItemMouseEnter;
                    panel.MouseHover -= OnPickListItemMouseHover;
                    panel.MouseLeave -= OnPickListItemMouseLeave;
                    foreach (Control control in panel.Controls)
                    {
                        control.MouseEnter -= OnPickListItemMouseEnter;
                        control.MouseHover -= OnPickListItemMouseHover;
                        control.MouseLeave -= OnPickListItemMouseLeave;
                        control.Click -= OnPickListItemClick;
                    }
                    _bigPanel1.Controls.Remove(panel);
                    panel.Dispose();
                }
                _pickListPanels.Clear();
                
                for (int i = 0; i < OptionsHelper.PickList.Count; ++i)
                {
                    // Stops at the first row whose bottom edge lies below the panel. Example:
                    // master Top 100, Height 20 and panel Height 200 give row bottoms of 120, 142,
                    // 164 and 186. Row 4 would end at 208, so only 4 rows are shown.
                    if (((22 * i) + _masterPickListItemPanel.Top + _masterPickListItemPanel.Height) > _bigPanel1.Height)
                    {
                        break;
                    }
                    Panel newPanel = new Panel();
                    // Every control in row i gets a PickListItemData with Index i. Rows are added
                    // from 0 without gaps, so _pickListPanels[i] is always the row for pick-list
                    // entry i, and the handlers rely on this.
                    newPanel.Tag = new PickListItemData(PickListItemPart.Panel, OptionsHelper.PickList.GetPath(i), i);
					newPanel.Left = _masterPickListItemPanel.Left;
                    newPanel.Top = (22 * i) + _masterPickListItemPanel.Top;
                    newPanel.Width = _masterPickListItemPanel.Width;
                    newPanel.Height = _masterPickListItemPanel.Height;
                    newPanel.Visible = true;

                    PictureBox deletePictureBox = new PictureBox();
                    deletePictureBox.Tag = new PickListItemData(PickListItemPart.Delete, OptionsHelper.PickList.GetPath(i), i);
                    deletePictureBox.Image = _masterDeletePickListItemPictureBox.Image;
                    deletePictureBox.SizeMode = _masterDeletePickListItemPictureBox.SizeMode;
                    deletePictureBox.Left = _masterDeletePickListItemPictureBox.Left;
                    deletePictureBox.Top = _masterDeletePickListItemPictureBox.Top;
                    deletePictureBox.Cursor = _masterDeletePickListItemPictureBox.Cursor;
                    // The delete button stays hidden until the pointer enters the row.
                    deletePictureBox.Visible = false;

                    PictureBox pinPictureBox = new PictureBox();
                    pinPictureBox.Tag = new PickListItemData(PickListItemPart.Pin, OptionsHelper.PickList.GetPath(i), i);
                    // Pin2 marks a pinned entry. The pin button is shown at rest only for pinned
                    // entries.
                    pinPictureBox.Image = (OptionsHelper.PickList.IsPinned(i) ? Resources.Pin2 : Resources.Pin);
                    pinPictureBox.SizeMode = _masterPinPickListItemPictureBox.SizeMode;
                    pinPictureBox.Left = _masterPinPickListItemPictureBox.Left;
                    pinPictureBox.Top = _masterPinPickListItemPictureBox.Top;
                    pinPictureBox.Cursor = _masterPinPickListItemPictureBox.Cursor;
                    pinPictureBox.Visible = OptionsHelper.PickList.IsPinned(i);

                    PictureBox iconPictureBox = new PictureBox();
                    iconPictureBox.Tag = new PickListItemData(PickListItemPart.Icon, OptionsHelper.PickList.GetPath(i), i);
                    iconPictureBox.Image = _masterPickListItemIconPictureBox.Image;
                    iconPictureBox.SizeMode = _masterPickListItemIconPictureBox.SizeMode;
                    iconPictureBox.Left = _masterPickListItemIconPictureBox.Left;
                    iconPictureBox.Top = _masterPickListItemIconPictureBox.Top;
                    iconPictureBox.Cursor = _masterPickListItemIconPictureBox.Cursor;
                    iconPictureBox.Visible = true;

                    LinkLabel linkLabel = new LinkLabel();
                    linkLabel.Tag = new PickListItemData(PickListItemPart.Label, OptionsHelper.PickList.GetPath(i), i);
                    linkLabel.LinkBehavior = _masterPickListItemLinkLabel.LinkBehavior;
                    linkLabel.TextAlign = _masterPickListItemLinkLabel.TextAlign;
                    // The label shows the file name without its extension. The full path appears
                    // in the hover tooltip.
                    linkLabel.Text = Path.GetFileNameWithoutExtension(OptionsHelper.PickList.GetPath(i));
                    linkLabel.LinkArea = new LinkArea(0, -1);           // to make sure that the tooltip will event appear when hovering over the transparent part of the link label!
                    linkLabel.Left = _masterPickListItemLinkLabel.Left;
                    linkLabel.Top = _masterPickListItemLinkLabel.Top;
                    linkLabel.Width = _masterPickListItemLinkLabel.Width;
                    linkLabel.Height = _masterPickListItemLinkLabel.Height;
                    linkLabel.AutoEllipsis = true;
                    // The label uses the view's font, not the master label's.
                    linkLabel.Font = Font;
                    linkLabel.Visible = true;

                    // The order in which controls are added fixes their index in Controls: 0 is
                    // delete, 1 is pin, 2 is icon and 3 is the label. The mouse handlers address
                    // them by these indexes, so this order must not change.
                    newPanel.Controls.Add(deletePictureBox);
                    newPanel.Controls.Add(pinPictureBox);
                    newPanel.Controls.Add(iconPictureBox);
                    newPanel.Controls.Add(linkLabel);

                    _pickListPanels.Add(newPanel);
                }

                // Handlers are attached and rows are shown only after all rows exist. The row
                // panel reacts to mouse enter, hover and leave; only its child controls raise
                // Click.
                foreach (Panel panel in _pickListPanels)
                {
                    panel.MouseEnter += OnPickListItemMouseEnter;
                    panel.MouseHover += OnPickListItemMouseHover;
                    panel.MouseLeave += OnPickListItemMouseLeave;
                    foreach (Control control in panel.Controls)
                    {
                        control.MouseEnter += OnPickListItemMouseEnter;
                        control.MouseHover += OnPickListItemMouseHover;
                        control.MouseLeave += OnPickListItemMouseLeave;
                        control.Click += OnPickListItemClick;
                    }
                    _bigPanel1.Controls.Add(panel);
                }
            }
        }

		/// <summary>
		/// Entering any part of a row shows its delete and pin buttons. The pin image is refreshed
		/// from the current pinned state.
		/// </summary>
		private void OnPickListItemMouseEnter(object sender, EventArgs e)
		{
			PickListItemData data = (sender as Control)?.Tag as PickListItemData;
			if (data != null)
			{
				Panel panel = _pickListPanels[data.Index];
				panel.Controls[0].Visible = true;		
				bool pin = OptionsHelper.PickList.IsPinned(data.Index);
				panel.Controls[1].Visible = true;
				((PictureBox)panel.Controls[1]).Image = pin ? Resources.Pin2 : Resources.Pin;
			}
		}

		/// <summary>
		/// Shows the full path as a tooltip just below the label, at a y offset equal to the
		/// label's height.
		/// </summary>
		private void OnPickListItemMouseHover(object sender, EventArgs e)
        {
			PickListItemData data = (sender as Control)?.Tag as PickListItemData;
			if (data != null)
			{
				Panel panel = _pickListPanels[data.Index];
                _toolTip.Show(OptionsHelper.PickList.GetPath(data.Index), panel.Controls[3], 0, panel.Controls[3].Height);
			}
        }

		/// <summary>
		/// MouseLeave also fires when the pointer moves from the row panel onto one of its
		/// children. The bounds test, made in _bigPanel1 client coordinates, keeps the buttons
		/// visible while the pointer is still inside the row.
		/// </summary>
		private void OnPickListItemMouseLeave(object sender, EventArgs e)
		{
			PickListItemData data = (sender as Control)?.Tag as PickListItemData;
			if (data != null)
			{
				Panel panel = _pickListPanels[data.Index];
                Point mousePositionInPanel = _bigPanel1.PointToClient(Control.MousePosition);
                if (panel.Bounds.Contains(mousePositionInPanel))
                {
                    return;                 // the mouse pointer is still in over the panel
                }

                // Back to the resting state: delete is hidden, and the pin is shown only if the
                // entry is pinned.
                panel.Controls[0].Visible = false;
				bool pin = OptionsHelper.PickList.IsPinned(data.Index);
				panel.Controls[1].Visible = pin;
				((PictureBox)panel.Controls[1]).Image = pin ? Resources.Pin2 : Resources.Pin;
                // The tooltip is hidden only when this second test, made in screen coordinates,
                // finds the pointer outside.
                if (!panel.RectangleToScreen(panel.Bounds).Contains(MousePosition))
                {
                    _toolTip.Hide(panel.Controls[3]);
                }
            }
        }

		/// <summary>
		/// A pin click toggles the pinned state. A delete click removes the entry. A label click
		/// opens the entry. The icon has no case, so clicks on it do nothing. After a change the
		/// rows are rebuilt at once instead of waiting for the timer; they are rebuilt only if the
		/// pick list reports a new Version.
		/// </summary>
		private void OnPickListItemClick(object sender, EventArgs e)
		{
			PickListItemData data = (sender as Control)?.Tag as PickListItemData;
			if (data != null)
			{
				switch (data.Part)
				{
					case PickListItemPart.Pin:
						OptionsHelper.PickList.SetPin(data.Index, !OptionsHelper.PickList.IsPinned(data.Index));
						UpdatePickListItems(false);
						break;
					case PickListItemPart.Delete:
						// Removing an entry shifts the indexes of all later entries. The rebuild
						// gives them fresh indexes starting at 0.
						OptionsHelper.PickList.Remove(data.Index);
						UpdatePickListItems(false);
						break;
					case PickListItemPart.Label:
						CommandManager_ExecutePickListItem(data.Index);
						break;
				}
			}
		}

		/// <summary>
		/// Runs the pick-list command for the entry at nIndex. A silent cancel is ignored. An
		/// InvalidCastException, whether from the ICommandManager2 cast or from inside the command,
		/// is reported with the not-supported message. Any other exception is shown with its own
		/// message.
		/// </summary>
		private static void CommandManager_ExecutePickListItem(int nIndex)
		{
			try
			{
				((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteListCommand(GUID_FILEPICKLISTCOMMAND, nIndex, false);
			}
			catch (SilentOperationCancelledException)
			{
			}
			catch (InvalidCastException)
			{
				APEnvironment.Engine.MessageService.Error(new NotSupportedException().Message);
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}

		/// <summary>
		/// Same error handling as CommandManager_ExecutePickListItem, used by the three designer
		/// links to run their standard commands.
		/// </summary>
		private static void CommandManager_ExecuteStandardCommand(Guid commandGuid)
		{
			try
			{
                ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteStandardCommand(commandGuid, false);
			}
			catch (SilentOperationCancelledException)
			{
			}
			catch (InvalidCastException)
			{
                APEnvironment.Engine.MessageService.Error(new NotSupportedException().Message);
			}
			catch (Exception ex)
			{
                APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}

        #endregion

        #region Events

        /// <summary>
        /// The designer starts this timer at 250 ms, so changes to the pick list made elsewhere
        /// appear without any event. Most ticks do nothing more than compare the Version number.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
		{
            if (_handleDestroyed)
            {
                return;
            }
			UpdatePickListItems(false);
        }
        
        private void OnNewProjectLinkLabelClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			CommandManager_ExecuteStandardCommand(GUID_FILENEWCOMMAND);
		}
		
		private void OnOpenProjectFileLinkLabelClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			CommandManager_ExecuteStandardCommand(GUID_FILEOPENCOMMAND);
		}

		private void OnOpenProjectFromPLCLinkLabelClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CommandManager_ExecuteStandardCommand(GUID_SOURCEUPLOADCOMMAND);
		}

		/// <summary>
		/// The number of rows that fit depends on the panel's height, so a resize forces a rebuild
		/// even when the list is unchanged.
		/// </summary>
		private void OnBigPanel1SizeChanged(object sender, EventArgs e)
		{
			UpdatePickListItems(true);			
		}

		private void OnShowPageOnStartupCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			// Checked maps to ShowStartPage, and unchecked maps to ShowEmptyEnvironment.
			OptionsHelper.AtStartup = _showPageOnStartupCheckBox.Checked ? AtStartup2.ShowStartPage : AtStartup2.ShowEmptyEnvironment;
        }

		private void OnClosePageAfterProjectLoadCheckBoxCheckedChanged(object sender, EventArgs e)
        {
			// OnPrimaryProjectSwitched reads this option each time a project switches, so the
			// change applies from the next switch.
			OptionsHelper.CloseStartPageAfterProjectLoad = _closePageAfterProjectLoadCheckBox.Checked;
        }

        #endregion

        #region IOleClientSite implementation

        /// <summary>
        /// The IOleClientSite members do nothing.
        /// </summary>
        public void SaveObject()
        {
        }

        /// <param name="dwAssign">OLEGETMONIKER</param>
        /// <param name="dwWhichMoniker">OLEWHICHMK</param>
        public void GetMoniker(uint dwAssign, uint dwWhichMoniker, object ppmk)
        {
        }

        public void GetContainer(object ppContainer)
        {
            ppContainer = this;
        }

        public void ShowObject()
        {
        }

        public void OnShowWindow(bool fShow)
        {
        }

        public void RequestNewObjectLayout()
        {
        }
        #endregion

        #region IServiceProvider implementation

        // Retrieves a service object
        public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
        {
            // Hands out an interface only when both the service ID and the interface ID equal
            // IID_IAuthenticate. Every other request gets a null pointer and
            // INET_E_DEFAULT_ACTION.
            int comparison = guidService.CompareTo(IID_IAuthenticate);
            if (comparison == 0)
            {
                comparison = riid.CompareTo(IID_IAuthenticate);
                if (comparison == 0)
                {
                    // GetComInterfaceForObject returns a pointer whose reference count has already
                    // been raised, and the COM caller owns its release.
                    ppvObject = Marshal.GetComInterfaceForObject(this, typeof(IAuthenticate));
                    return S_OK;
                }
            }

            ppvObject = IntPtr.Zero;
            return INET_E_DEFAULT_ACTION;
        }

        #endregion

        #region IAuthenticate implementation
        /// <summary>
        /// Asks for proxy credentials only when a default proxy is configured, using phwnd as the
        /// owner window of the prompt. If the user confirms, both strings go back in COM task
        /// memory and S_OK is returned. If there is no proxy or the user cancels, E_FAIL is
        /// returned.
        /// </summary>
        public int Authenticate(ref IntPtr phwnd, ref IntPtr pszUsername, ref IntPtr pszPassword)
        {
            string proxy = ProxyInformation.GetDefaultWebProxy();

            if (proxy != null)
            {
                string username = OptionsHelper.ProxyUsername;
                string password = OptionsHelper.ProxyPassword;

                if (Authentication.PromptForPassword(phwnd, proxy, 
                    string.Format(Resources.ConnectTo, proxy),
                    string.Format(Resources.ConnectToProxyServer, proxy),
                    false, true, out username, out password))
                {
                    // StringToCoTaskMemAuto allocates with the COM task allocator, so the receiver
                    // frees these strings with CoTaskMemFree.
                    pszUsername = Marshal.StringToCoTaskMemAuto(username) ;
                    pszPassword = Marshal.StringToCoTaskMemAuto(password);
                    return S_OK;
                }
            }

            return E_FAIL;
        }
        #endregion

        #region IDocHostUIHandler

        /// <summary>
        /// Returning E_NOTIMPL leaves the context menu to the browser's own handling. The other
        /// methods in this region that return E_NOTIMPL work the same way.
        /// </summary>
        public uint ShowContextMenu(uint dwID, ref tagPOINT ppt, object pcmdtReserved, object pdispReserved)
        {
            return E_NOTIMPL;
        }

        public void GetHostInfo(ref DOCHOSTUIINFO pInfo)
        {
            // cbSize is taken from the marshalled size of the struct. The only flag set removes
            // the 3D border, and no host CSS or namespace is supplied.
            pInfo.cbSize = (uint)Marshal.SizeOf(pInfo);
            pInfo.dwFlags = DOCHOSTUIFLAG_NO3DBORDER;
            pInfo.dwDoubleClick = DOCHOSTUIDBLCLK_DEFAULT;
            pInfo.pchHostCss = null;
            pInfo.pchHostNS = null;
        }

        public void ShowUI(uint dwID, ref object pActiveObject, ref object pCommandTarget, ref object pFrame, ref object pDoc)
        {            
        }

        public void HideUI()
        {
        }

        public void UpdateUI()
        {
        }

        public void EnableModeless(int fEnable)
        {
        }

        public void OnDocWindowActivate(int fActivate)
        {
        }

        public void OnFrameWindowActivate(int fActivate)
        {
        }

        public void ResizeBorder(ref tagRECT prcBorder, int pUIWindow, int fFrameWindow)
        {
        }

        public uint TranslateAccelerator(ref tagMSG lpMsg, ref Guid pguidCmdGroup, uint nCmdID)
        {
            return E_NOTIMPL;
        }

        public void GetOptionKeyPath(ref string pchKey, uint dw)
        {
        }

        public uint GetDropTarget(int pDropTarget, ref int ppDropTarget)
        {
            return E_NOTIMPL;
        }

        //Retrieves the object's IDispatch
        public void GetExternal(out object ppDispatch)
        {
            // Page script gets no host object through window.external.
            ppDispatch = null;
        }

        public uint TranslateUrl(uint dwTranslate, string pchURLIn, ref string ppchURLOut)
        {
            return E_NOTIMPL;
        }

        public IDataObject FilterDataObject(IDataObject pDO)
        {
            // Drag and clipboard data passes through unchanged.
            return pDO;
        }

        #endregion

        #region PickListItemData

        /// <summary>
        /// An immutable tag kept on every control of a list row. Part tells the click handler which
        /// action to take. Index ties the control to both _pickListPanels and the pick list. The
        /// handlers read the path again from OptionsHelper by Index and do not use Item.
        /// </summary>
        private class PickListItemData
        {
            internal PickListItemPart Part { get; private set; }

            internal string Item { get; private set; }

            internal int Index { get; private set; }

            internal PickListItemData(PickListItemPart part, string item, int index)
            {
                Part = part;
                Item = item;
                Index = index;
            }
        }

        #endregion
    }
}
