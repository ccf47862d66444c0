/*
 * Edits print page setup. The constructor reads page and printer settings, header, footer, title
 * page and document settings from OptionsHelper into fields. OnLoad fills the combo boxes from the
 * printer and copies the fields into the controls through UpdateControlStates. Dialog handlers
 * replace or change a field, then refresh only the matching group of controls. Save copies control
 * values back into the fields, checks the margins and stores everything through OptionsHelper.
 * Preview calls Save first, then builds its document from the settings OptionsHelper returns.
 * _doNotSave is set when loading fails and turns Save into a no-op.
 */
namespace PELTELOR.ElreVia.PrintEngine
{
	using System;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using Printing = System.Drawing.Printing;
	using PInvoke = PELTELOR.ElreVia.PInvoke;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Utilities;

	/// <summary>
	/// Page setup dialog used for printing ELREVIA V3 projects.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_dlg_project_settings_page_setup.htm")]
	public partial class PrintOptionControl : UserControl
	{
		/// <summary>
		/// Filled by OptionsHelper in the constructor and changed in place by Save and by the
		/// printer driver dialog; OptionsHelper receives them again only in Save.
		/// </summary>
		Printing.PageSettings _pageSettings;
		Printing.PrinterSettings _printerSettings;

		HeaderFooter _header;
		HeaderFooter _footer;
		HeaderFooter _titlePage;

		DocumentSettings _documentSettings;
		HeadingsTreeTableModel _headingsModel;

		/// <summary>
		/// Set by OnLoad when no printer is installed or filling the controls throws; Save then
		/// returns true without writing anything.
		/// </summary>
		bool _doNotSave;

		#region Constructor

		/// <summary>
		/// Initializes a new instance of this dialog.
		/// </summary>
		public PrintOptionControl()
		{
			// Must run first, because _headingsTreeTableView is created here and gets its Model
			// below.
			InitializeComponent();

			OptionsHelper.GetPageAndPrinterSettings(out _pageSettings, out _printerSettings);

			_header = OptionsHelper.GetHeader();
			_footer = OptionsHelper.GetFooter();
			_titlePage = OptionsHelper.GetTitlePage();

			_documentSettings = OptionsHelper.DocumentSettings;
			// The heading list shown in the view is built from the same _documentSettings object
			// that Save later stores.
			_headingsModel = new HeadingsTreeTableModel(_documentSettings);
			_headingsTreeTableView.Model = _headingsModel;
		}

		#endregion

		/// <summary>
		/// Returns false, with a resource message and the control to focus, only when the margins
		/// do not fit the paper. The finally block restores the cursor on every exit, including the
		/// early returns.
		/// </summary>
		public bool Save(ref string stMessage, ref Control failedControl)
        {
			try
			{
				if (_doNotSave)
				{
					return true;
				}

				Cursor = Cursors.WaitCursor;

				_pageSettings.Landscape = _landscapeRadioButton.Checked;

				// A null selection leaves the previous paper size, source or resolution unchanged.
				if (_formatComboBox.SelectedItem != null)
					_pageSettings.PaperSize = ((PaperSizeItem)_formatComboBox.SelectedItem).PaperSize;
				if (_sourceComboBox.SelectedItem != null)
					_pageSettings.PaperSource = ((PaperSourceItem)_sourceComboBox.SelectedItem).PaperSource;
				if (_qualityComboBox.SelectedItem != null)
					_pageSettings.PrinterResolution = ((PrinterResolutionItem)_qualityComboBox.SelectedItem).PrinterResolution;

				// border sizes are used in *hundredths* of an inch, so convert from centimeters as 2.54 cm = 1 in
				_pageSettings.Margins.Top = (int)((_topUpDown.Value) * 100 / (decimal)2.54);
				// The cast truncates. For example, 2.5 cm becomes 250 / 2.54 = 98.43, which is
				// stored as 98.
				_pageSettings.Margins.Left = (int)((_leftUpDown.Value) * 100 / (decimal)2.54);
				_pageSettings.Margins.Right = (int)((_rightUpDown.Value) * 100 / (decimal)2.54);
				_pageSettings.Margins.Bottom = (int)((_bottomUpDown.Value) * 100 / (decimal)2.54);

				// Margins and PaperSize are both in hundredths of an inch. For example, 4.5 cm on
				// each side gives 177 + 177 = 354, which fits a width of 850. Focus goes to the
				// top field whichever pair fails. At this point OptionsHelper has not been called,
				// but _pageSettings already holds the new values.
				if (_pageSettings.Margins.Top + _pageSettings.Margins.Bottom >= _pageSettings.PaperSize.Height ||
					_pageSettings.Margins.Left + _pageSettings.Margins.Right >= _pageSettings.PaperSize.Width)
				{
					stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MarginsDoNotFitOntoPage");
					failedControl = _topUpDown;
					return false;
				}

				// The designer limits this field to 1 through 10, so the cast cannot lose digits.
				_documentSettings.TocLevels = (int)_tocLevelsUpDown.Value;
				_documentSettings.OnePagePerObject = _onePagePerObjectCheckBox.Checked;

				OptionsHelper.SetPageAndPrinterSettings(_pageSettings, _printerSettings);
				OptionsHelper.SetHeader(_header);
				OptionsHelper.SetFooter(_footer);
				OptionsHelper.SetTitlePage(_titlePage);

				OptionsHelper.DocumentSettings = _documentSettings;
			}
			finally
			{
				Cursor = Cursors.Default;
			}

			return true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Printer capabilities are read here rather than in the constructor, so they are queried
		/// only when the control is loaded.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			try
			{
				if (Printing.PrinterSettings.InstalledPrinters == null || Printing.PrinterSettings.InstalledPrinters.Count == 0)
				{
					String stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoPrinterInstalled");

					APEnvironment.Engine.MessageService.Warning(stMessage);
					Enabled = false;					
					_doNotSave = true;
					return;
				}

				// These lists must be filled before UpdateControlStates, which selects entries in
				// them.
				foreach (Printing.PaperSize paperSize in _printerSettings.PaperSizes)
				{
					_formatComboBox.Items.Add(new PaperSizeItem(paperSize));
				}

				foreach (Printing.PaperSource paperSource in _printerSettings.PaperSources)
				{
					_sourceComboBox.Items.Add(new PaperSourceItem(paperSource));
				}

				foreach (Printing.PrinterResolution printerResolution in _printerSettings.PrinterResolutions)
				{
					_qualityComboBox.Items.Add(new PrinterResolutionItem(printerResolution));
				}

				UpdateControlStates(true, true, true);
			}
			catch (Exception ex)
			{
				// Replaces the disabled tabs with a red label of the same size that shows the
				// exception text, placed on the parent and brought to the front.
				_tabControl.Enabled = false;

				Label label = new Label();
				label.Bounds = _tabControl.Bounds;
				label.ForeColor = Color.Red;
				label.TextAlign = ContentAlignment.MiddleCenter;
				label.Text = ex.Message;

				_tabControl.Parent.Controls.Add(label);
				label.BringToFront();
				// Note: After accepting the property pages this would crash as we cannot
				//       set the page / printer settings after an error occurred.
				_doNotSave = true;
			}
		}

		#region UpdateControlStates

		/// <summary>
		/// Each flag refreshes one group of controls from the fields: paper and margins, the three
		/// previews, or the document and heading settings. Callers pass only the group that has
		/// changed.
		/// </summary>
		void UpdateControlStates(bool paperMargins, bool headerFooterTitle, bool document)
		{
			if (paperMargins)
			{
				if (_pageSettings.Landscape)
				{
					_landscapeRadioButton.Checked = true;
				}
				else
				{
					_portraitRadioButton.Checked = true;
				}

				// Fresh wrapper instances are assigned here. The ComboBox finds the matching entry
				// by equality with the items added in OnLoad.
				_formatComboBox.SelectedItem = new PaperSizeItem(_pageSettings.PaperSize);
				_sourceComboBox.SelectedItem = new PaperSourceItem(_pageSettings.PaperSource);
				_qualityComboBox.SelectedItem = new PrinterResolutionItem(_pageSettings.PrinterResolution);

				// This is the reverse of the conversion in Save. For example, 98 hundredths
				// becomes 98 * 2.54 / 100 = 2.4892 cm, which the one-decimal field shows as 2.5.
				_topUpDown.Value = (decimal)_pageSettings.Margins.Top * (decimal)2.54 / 100;
				_leftUpDown.Value = (decimal)_pageSettings.Margins.Left * (decimal)2.54 / 100;
				_rightUpDown.Value = (decimal)_pageSettings.Margins.Right * (decimal)2.54 / 100;
				_bottomUpDown.Value = (decimal)_pageSettings.Margins.Bottom * (decimal)2.54 / 100;
			}

			if (headerFooterTitle)
			{
				_headerPreviewControl.HeaderFooter = _header;
				_headerPreviewControl.PreviewWidth = HeaderFooterPreviewWidth;
				_headerPreviewControl.Refresh();

				_footerPreviewControl.HeaderFooter = _footer;
		        _footerPreviewControl.PreviewWidth = HeaderFooterPreviewWidth;
				_footerPreviewControl.Refresh();

				_titlePagePreviewControl.HeaderFooter = _titlePage;
				_titlePagePreviewControl.PreviewWidth = HeaderFooterPreviewWidth;
				_titlePagePreviewControl.Refresh();
			}

			if (document)
			{
				_tocFontTextBox.Text = Common.GetFontString(_documentSettings.TocFont);
				_tocLevelsUpDown.Value = _documentSettings.TocLevels;

				_onePagePerObjectCheckBox.Checked = _documentSettings.OnePagePerObject;

				// Edit is enabled only when exactly one heading node is selected, which matches
				// the check in _editLevelButton_Click.
				_removeLevelButton.Enabled = _headingsModel.CanRemoveLevel;
				_editLevelButton.Enabled = _headingsTreeTableView.SelectedNodes.Count == 1;
			}
		}

		#endregion

		#region Printer Settings

		[DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		static extern int DocumentPropertiesW(IntPtr hWnd, IntPtr hPrinter, [MarshalAs(UnmanagedType.LPWStr)]string pszDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput, int fMode);

		/// <summary>
		/// Applies _pageSettings to a DEVMODE taken from _printerSettings. It then asks the driver
		/// for the buffer size (fMode 0 returns the size) and calls again with 14 (DM_IN_BUFFER |
		/// DM_IN_PROMPT | DM_OUT_BUFFER), which shows the driver dialog. A result of 1 (IDOK)
		/// copies the edited DEVMODE back into both settings objects. Both buffers are freed on
		/// either path.
		/// </summary>
		private void OnOptionsButtonClick(object sender, EventArgs e)
		{
			IntPtr hdevmode = IntPtr.Zero;
			IntPtr hdevmodeSecond = IntPtr.Zero;

			try
			{
				hdevmode = _printerSettings.GetHdevmode();
				_pageSettings.CopyToHdevmode(hdevmode);

				IntPtr pDevMode = PInvoke.Kernel32.GlobalLock(hdevmode);

				hdevmodeSecond = Marshal.AllocHGlobal(
					DocumentPropertiesW(
					this.Handle,
					IntPtr.Zero,
					_printerSettings.PrinterName,
					IntPtr.Zero,
					pDevMode,
					0));

				if (DocumentPropertiesW(
					this.Handle,
					IntPtr.Zero,
					_printerSettings.PrinterName,
					hdevmodeSecond,
					pDevMode,
					14) == 1)
				{
					PInvoke.Kernel32.GlobalUnlock(hdevmode);
					_printerSettings.SetHdevmode(hdevmodeSecond);
					_pageSettings.SetHdevmode(hdevmodeSecond);
					PInvoke.Kernel32.GlobalFree(hdevmode);
					Marshal.FreeHGlobal(hdevmodeSecond);
				}
				else
				{
					PInvoke.Kernel32.GlobalUnlock(hdevmode);
					PInvoke.Kernel32.GlobalFree(hdevmode);
					Marshal.FreeHGlobal(hdevmodeSecond);
				}

				// Zeroed so that the catch block does not free the buffers a second time if
				// UpdateControlStates throws.
				hdevmode = IntPtr.Zero;
				hdevmodeSecond = IntPtr.Zero;

				UpdateControlStates(true, false, false);
			}
			catch
			{
				if (hdevmode != IntPtr.Zero)
				{
					PInvoke.Kernel32.GlobalUnlock(hdevmode);
					PInvoke.Kernel32.GlobalFree(hdevmode);
				}
				if (hdevmodeSecond != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(hdevmodeSecond);
				}
				APEnvironment.Engine.MessageService.Warning("Cannot display printer driver dialog.");
			}
		}

		#endregion

		#region Header / Footer

		#region Event Handling

		private void OnHeaderButtonClick(object sender, System.EventArgs e)
		{
			HeaderFooterDialog dialog = new HeaderFooterDialog();
			// The dialog title comes from the button caption with its dots and mnemonic removed.
			// For example, "&Header..." becomes "Header".
			dialog.Initialize(_headerButton.Text.Trim('.').Replace("&", ""), _header, HeaderFooterPreviewWidth);
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				// _header is replaced only on OK, so Cancel leaves it unchanged.
				_header = dialog.HeaderFooter;
				UpdateControlStates(false, true, false);
			}
		}

		private void OnFooterButtonClick(object sender, System.EventArgs e)
		{
			HeaderFooterDialog dialog = new HeaderFooterDialog();
			dialog.Initialize(_footerButton.Text.Trim('.').Replace("&", ""), _footer, HeaderFooterPreviewWidth);
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				_footer = dialog.HeaderFooter;
				UpdateControlStates(false, true, false);
			}
		}

		private void OnTitlePageButtonClick(object sender, EventArgs e)
		{
			HeaderFooterDialog dialog = new HeaderFooterDialog();
			dialog.Initialize(_editTitlePageButton.Text.Trim('.').Replace("&", ""), _titlePage, HeaderFooterPreviewWidth);
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				_titlePage = dialog.HeaderFooter;
				UpdateControlStates(false, true, false);
			}
		}

		#endregion

		#region Preview Width

		/// <summary>
		/// Bounds.Width is in hundredths of an inch, and multiplying by 2.54 gives tenths of a
		/// millimetre. For example, 827 becomes 2100 (truncated from 2100.58). Bounds follows the
		/// Landscape setting.
		/// </summary>
		private int HeaderFooterPreviewWidth
		{
			get
			{
				return ((int)(_pageSettings.Bounds.Width * 2.54F));
			}
		}

		#endregion

		#endregion
        
		#region Heading Levels

		private void _headingsTreeTableView_SelectionChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates(false, false, true);
		}

		private void _addLevelButton_Click(object sender, System.EventArgs e)
		{
			// After the change the last node is selected and the button states are refreshed.
			_headingsModel.AddLevel();
			_headingsTreeTableView.Nodes[_headingsTreeTableView.Nodes.Count - 1].Selected = true;
			UpdateControlStates(false, false, true);
		}

		private void _removeLevelButton_Click(object sender, System.EventArgs e)
		{
			_headingsModel.RemoveLevel();
			_headingsTreeTableView.Nodes[_headingsTreeTableView.Nodes.Count - 1].Selected = true;
			UpdateControlStates(false, false, true);
		}

		private void _editLevelButton_Click(object sender, System.EventArgs e)
		{
			if (_headingsTreeTableView.SelectedNodes.Count == 1)
			{
				// The selected node's index serves as the heading level index for both reading and
				// editing the font.
				int index = _headingsTreeTableView.SelectedNodes[0].Index;
				_fontDialog.Font = _documentSettings.GetHeadingFont(index);
				if (_fontDialog.ShowDialog(this) == DialogResult.OK)
				{
					_headingsModel.EditLevel(index, _fontDialog.Font);
				}
			}
		}

		/// <summary>
		/// Double-click runs the same code as the Edit button.
		/// </summary>
		private void _headingsTreeTableView_DoubleClick(object sender, System.EventArgs e)
		{
			_editLevelButton_Click(sender, e);
		}

		#endregion

		private void _tocFontButton_Click(object sender, System.EventArgs e)
		{
			_fontDialog.Font = _documentSettings.TocFont;
			if (_fontDialog.ShowDialog(this) == DialogResult.OK)
			{
				// The TOC font goes straight into _documentSettings, and only the text box is
				// refreshed here. Storing it still requires Save.
				_documentSettings.TocFont = _fontDialog.Font;
				UpdateControlStates(false, false, true);
			}
		}

		private void OnPreviewButtonClick(object sender, System.EventArgs e)
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				string stErrorMessage = "";
				Control failedControl = null;
				// Save runs first so the preview uses the settings OptionsHelper now holds, which
				// are read back just below. On failure the message is shown and the returned
				// control gets focus.
				if (Save(ref stErrorMessage, ref failedControl))
				{
					OurPrintPreviewDialog dlg = new OurPrintPreviewDialog();
					IProgressCallback helper = dlg.StartLengthyOperation();

					try
					{
						Printing.PageSettings pageSettings;
						Printing.PrinterSettings printerSettings;
						OptionsHelper.GetPageAndPrinterSettings(out pageSettings, out printerSettings);
						dlg.Document = new DocumentProjectPrintDocument(new Guid[] { }, true, true,
							PELTELOR.ElreVia.Core.Printing.PrintType.All, helper, true, pageSettings, printerSettings);

						dlg.ShowDialog(this);
					}
					catch (Exception ex)
					{
						APEnvironment.Engine.MessageService.Error(ex.Message);
					}
					finally
					{
						// Finish runs even when building or showing the preview throws, which ends
						// the progress operation started on the dialog.
						if (helper != null)
						{
							helper.Finish();
						}
					}
				}
				else
				{
					APEnvironment.Engine.MessageService.Error(stErrorMessage);
					failedControl.Focus();
				}
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}
    }
}
