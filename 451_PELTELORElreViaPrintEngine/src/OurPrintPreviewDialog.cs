/*
 * Shows a maximized form that wraps OurPrintPreviewControl with a toolstrip for printing, zoom,
 * page layout and page navigation. Toolstrip handlers push settings into the preview control. The
 * control's change events flow back to refresh the page box, the page-count label, the zoom
 * caption and the checked zoom item. While the control reports PreviewUpdating, every toolstrip
 * item except the close button is disabled and that button turns into a cancel button;
 * PreviewUpdated undoes this. StartLengthyOperation hands out a PreviewProgressCallback, and
 * NextTask and TaskProgress forward progress text to the control.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.ComponentModel;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.PrintEngine
{
	[AssociatedOnlineHelpTopic(@"ELREVIA.chm::/_fenvavel_cmd_print_preview.htm")]
	public class OurPrintPreviewDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		#region Controls
		/// <summary>
		/// Holds the document, zoom, columns, rows and the zero-based StartPage; the dialog keeps
		/// no copy of these and reads them back from the control.
		/// </summary>
		private OurPrintPreviewControl	_ourPrintPreviewControl;
		private System.Windows.Forms.ToolStrip _toolStrip;
		private System.Windows.Forms.ToolStripButton _closeToolStripButton;
		private System.Windows.Forms.ToolStripButton _printToolStripButton;
		private System.Windows.Forms.ToolStripSeparator _toolStripSeparator2;
		private System.Windows.Forms.ToolStripSeparator _toolStripSeparator1;
		private System.Windows.Forms.ToolStripDropDownButton _zoomToolStripDropDownButton;
		private System.Windows.Forms.ToolStripMenuItem _zoom400ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _zoom200ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _zoom150ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _zoom100ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _zoom50ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _zoom25ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _zoomAutoToolStripMenuItem;
		private System.Windows.Forms.ToolStripButton _onePageToolStripButton;
		private System.Windows.Forms.ToolStripButton _twoPagesToolStripButton;
		private System.Windows.Forms.ToolStripButton _threePagesToolStripButton;
		private System.Windows.Forms.ToolStripButton _fourPagesToolStripButton;
		private System.Windows.Forms.ToolStripButton _sixPagesToolStripButton;
		private System.Windows.Forms.ToolStripSeparator _toolStripSeparator3;
		private System.Windows.Forms.ToolStripButton _firstPageToolStripButton;
		private System.Windows.Forms.ToolStripButton _previousPageToolStripButton;
		/// <summary>
		/// Shows the page number one-based, while the control's StartPage is zero-based; the
		/// handlers below convert in both directions.
		/// </summary>
		private System.Windows.Forms.ToolStripTextBox _startPageToolStripTextBox;
		private System.Windows.Forms.ToolStripLabel _toolStripLabel;
		private System.Windows.Forms.ToolStripLabel _numPagesToolStripLabel;
		private System.Windows.Forms.ToolStripButton _nextPageToolStripButton;
		private System.Windows.Forms.ToolStripButton _lastPoolStripButton;
		/// <summary>
		/// Opens the ZoomDialog; the custom item below is not wired to a handler and only displays
		/// a zoom value that matches no preset.
		/// </summary>
		private System.Windows.Forms.ToolStripMenuItem _enterZoomToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _zoomCustomToolStripMenuItem;
		#endregion

		/// <summary>
		/// True between the control's PreviewUpdating event and PreviewUpdated or a user cancel; it
		/// decides whether the close button cancels or closes.
		/// </summary>
		private bool					_bPreviewUpdating;
		/// <summary>
		/// Cached callback, reused until it reports Finished.
		/// </summary>
		private PreviewProgressCallback	_progressCallback;
		/// <summary>
		/// Set by a user cancel and by OnClosing; nothing in this class resets it to false.
		/// </summary>
		private bool					_bCanceled;

		public OurPrintPreviewDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();
			
			// The custom zoom item starts out of the dropdown; OnPreviewControlZoomFactorChanged
			// inserts it only while the zoom matches no preset.
			this._zoomToolStripDropDownButton.DropDownItems.Remove(this._zoomCustomToolStripMenuItem);
			
			this._toolStrip.Renderer = new ProfessionalToolStripRenderer();
			
			// These check states match the designer's AutoZoom = true and Columns = Rows = 1, so
			// the toolbar agrees with the control before any event fires.
			_zoomAutoToolStripMenuItem.Checked = true;
			_onePageToolStripButton.Checked = true;

			this.WindowState = FormWindowState.Maximized;
		}

		/// <summary>
		/// Passes straight through to the preview control, which owns the document.
		/// </summary>
		public System.Drawing.Printing.PrintDocument Document
		{
			set
			{
				this._ourPrintPreviewControl.Document = value;
			}
			get
			{
				return this._ourPrintPreviewControl.Document;
			}
		}

		public bool Canceled
		{
			get
			{
				return this._bCanceled;
			}
		}

		/// <summary>
		/// Stops any running preview update before the form closes. Because Canceled is set here on
		/// every close, it reads true after a normal close as well.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			this._ourPrintPreviewControl.CancelPreview();
			this._bCanceled = true;
		
			base.OnClosing (e);
		}

		/// <summary>
		/// While the cached callback is unfinished, repeated calls return the same instance. After
		/// it reports Finished, the next call creates a new one bound to this dialog.
		/// </summary>
		internal IProgressCallback StartLengthyOperation()
		{
			if (_progressCallback == null || _progressCallback.Finished)
			{
				_progressCallback = new PreviewProgressCallback(this);
			}
			return _progressCallback;
		}

		public void NextTask(string stTask, int nItemsTotal, string stItemsUnit)
		{
			this._ourPrintPreviewControl.NextTask(stTask, nItemsTotal, stItemsUnit);
		}

		/// <summary>
		/// Forwards the item text to the control's progress display.
		/// </summary>
		public void TaskProgress(string stItem, int nItemsCompletedIncrement)
		{
			this._ourPrintPreviewControl.TaskProgress(stItem);
		}

		/// <summary>
		/// Loads the stored page and printer settings and shows a PrintDialog seeded with the
		/// printer settings. Page ranges are disabled there and selection is allowed. On OK the
		/// choice is stored, then the previewed document is printed with it.
		/// </summary>
		private void OnPrintButtonClick(object sender, System.EventArgs e)
		{
			PageSettings pageSettings;
			PrinterSettings printerSettings;
			OptionsHelper.GetPageAndPrinterSettings(out pageSettings, out printerSettings);

			PrintDialog printDialog = new PrintDialog();
			printDialog.AllowPrintToFile = true;
			printDialog.AllowSelection = true;
			printDialog.AllowSomePages = false;
			printDialog.PrinterSettings = printerSettings;

			if (printDialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
			{
				// The settings are saved before printing starts, so they persist even if Print
				// throws.
				OptionsHelper.SetPageAndPrinterSettings(pageSettings, printDialog.PrinterSettings);

				// The engine's lengthy-operation callback and the wait cursor are always released
				// in finally. Any exception from printing is shown through the message service
				// instead of escaping the click handler.
				IProgressCallback prevProgressCallback = APEnvironment.Engine.StartLengthyOperation();
				this.Cursor = Cursors.WaitCursor;
				try
				{
					// With no document, nothing is printed, but the printer choice has already
					// been saved.
					if (this._ourPrintPreviewControl.Document != null)
					{
						this._ourPrintPreviewControl.Document.PrinterSettings = printDialog.PrinterSettings;
						this._ourPrintPreviewControl.Document.Print();
					}
				}
				catch (Exception exp)
				{
					APEnvironment.Engine.MessageService.Error(exp.Message);
				}
				finally
				{
					if (prevProgressCallback != null) prevProgressCallback.Finish();
					this.Cursor = Cursors.Default;
				}
			}
		}

		/// <summary>
		/// Each preset handler only sets ZoomFactor; the checkmark and the caption are updated
		/// later by the control's ZoomFactorChanged event.
		/// </summary>
		private void OnZoom400ButtonClick(object sender, System.EventArgs e)
		{
			this._ourPrintPreviewControl.ZoomFactor = 4.0f;
		}

		private void OnZoom200ButtonClick(object sender, System.EventArgs e)
		{
			this._ourPrintPreviewControl.ZoomFactor = 2.0f;
		}

		private void OnZoom150ButtonClick(object sender, System.EventArgs e)
		{
			this._ourPrintPreviewControl.ZoomFactor = 1.5f;
		}
		
		private void OnZoom100ButtonClick(object sender, System.EventArgs e)
		{
			this._ourPrintPreviewControl.ZoomFactor = 1.0f;
		}

		private void OnZoom50ButtonClick(object sender, System.EventArgs e)
		{
			this._ourPrintPreviewControl.ZoomFactor = 0.5f;
		}

		private void OnZoom25ButtonClick(object sender, System.EventArgs e)
		{
			this._ourPrintPreviewControl.ZoomFactor = 0.25f;
		}

		private void OnAutoZoomButtonClick(object sender, System.EventArgs e)
		{
			this._ourPrintPreviewControl.AutoZoom = true;
		}

		/// <summary>
		/// Seeds the dialog with the current factor; the control changes only when the user
		/// confirms with OK.
		/// </summary>
		private void OnZoomCustomButtonClick(object sender, System.EventArgs e)
		{
			ZoomDialog zoomDialog = new ZoomDialog();
			zoomDialog.ZoomFactor = _ourPrintPreviewControl.ZoomFactor;
			if (zoomDialog.ShowDialog(this) == DialogResult.OK)
			{
				_ourPrintPreviewControl.ZoomFactor = zoomDialog.ZoomFactor;
			}
		}

		/// <summary>
		/// The layout buttons are CheckOnClick, so Checked has already toggled when this runs. A
		/// click on the button that is already checked unchecks it and does nothing else, which
		/// leaves no layout button checked. The five handlers map to 1x1, 2x1, 3x1, 2x2 and 3x2
		/// columns by rows, and each unchecks the other four.
		/// </summary>
		private void OnShowOnePageButtonClick(object sender, System.EventArgs e)
		{
			if (this._onePageToolStripButton.Checked)
			{
				this._ourPrintPreviewControl.Columns = 1;
				this._ourPrintPreviewControl.Rows = 1;
				this._twoPagesToolStripButton.Checked = false;
				this._threePagesToolStripButton.Checked = false;
				this._fourPagesToolStripButton.Checked = false;
				this._sixPagesToolStripButton.Checked = false;
			}
		}

		private void OnShowTwoPagesButtonClick(object sender, System.EventArgs e)
		{
			if (this._twoPagesToolStripButton.Checked)
			{
				this._ourPrintPreviewControl.Columns = 2;
				this._ourPrintPreviewControl.Rows = 1;
				this._onePageToolStripButton.Checked = false;
				this._threePagesToolStripButton.Checked = false;
				this._fourPagesToolStripButton.Checked = false;
				this._sixPagesToolStripButton.Checked = false;
			}
		}

		private void OnShowThreePagesButtonClick(object sender, System.EventArgs e)
		{
			if (this._threePagesToolStripButton.Checked)
			{
				this._ourPrintPreviewControl.Columns = 3;
				this._ourPrintPreviewControl.Rows = 1;
				this._onePageToolStripButton.Checked = false;
				this._twoPagesToolStripButton.Checked = false;
				this._fourPagesToolStripButton.Checked = false;
				this._sixPagesToolStripButton.Checked = false;
			}
		}

		private void OnShowFourPagesButtonClick(object sender, System.EventArgs e)
		{
			if (this._fourPagesToolStripButton.Checked)
			{
				this._ourPrintPreviewControl.Columns = 2;
				this._ourPrintPreviewControl.Rows = 2;
				this._onePageToolStripButton.Checked = false;
				this._twoPagesToolStripButton.Checked = false;
				this._threePagesToolStripButton.Checked = false;
				this._sixPagesToolStripButton.Checked = false;
			}
		}

		private void OnShowSixPagesButtonClick(object sender, System.EventArgs e)
		{
			if (this._sixPagesToolStripButton.Checked)
			{
				this._ourPrintPreviewControl.Columns = 3;
				this._ourPrintPreviewControl.Rows = 2;
				this._onePageToolStripButton.Checked = false;
				this._twoPagesToolStripButton.Checked = false;
				this._threePagesToolStripButton.Checked = false;
				this._fourPagesToolStripButton.Checked = false;
			}
		}

		private void OnShowFirstPageButtonClick(object sender, System.EventArgs e)
		{
			// StartPage is zero-based. The previous and next buttons below change it by one with
			// no range check in this class.
			this._ourPrintPreviewControl.StartPage = 0;
		}

		private void OnShowPreviousPageButtonClick(object sender, System.EventArgs e)
		{
			this._ourPrintPreviewControl.StartPage--;
		}

		private void OnShowNextPageButtonClick(object sender, System.EventArgs e)
		{
			this._ourPrintPreviewControl.StartPage++;
		}

		private void OnShowLastPageButtonClick(object sender, System.EventArgs e)
		{
			// The last page index is NumPages - 1; for example, with 5 pages StartPage becomes 4
			// and the box shows "5".
			this._ourPrintPreviewControl.StartPage = this._ourPrintPreviewControl.NumPages - 1;
		}

		private void OnStartPageTextBoxEnter(object sender, System.EventArgs e)
		{
			// Selecting the whole text lets typed digits replace the old page number.
			this._startPageToolStripTextBox.SelectAll();
		}

		private void OnStartPageTextBoxKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Swallows every key that is neither a digit nor a control key. Pasting is also
			// blocked, because the designer sets ShortcutsEnabled to false.
			if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
				e.Handled = true;
			else if (e.KeyChar == '0')
			{
				// A '0' typed at the start is rejected, so the box never gets a leading zero or
				// page 0 from the keyboard.
				if (this._startPageToolStripTextBox.SelectionStart == 0)
					e.Handled = true;
			}
			else if (e.KeyChar == char.ConvertFromUtf32(13)[0])
			{
				int nPageNumber;
				bool bOK = int.TryParse(this._startPageToolStripTextBox.Text.Trim(), out nPageNumber);
				if (bOK)
				{
					this._ourPrintPreviewControl.StartPage = nPageNumber - 1;
				}
				this._startPageToolStripTextBox.SelectAll();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Applies the same parse when focus leaves the box. It never cancels validation, so an
		/// unparsable entry such as empty text is simply ignored.
		/// </summary>
		private void OnStartPageTextBoxValidating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			int nPageNumber;
			bool bOK = int.TryParse(this._startPageToolStripTextBox.Text.Trim(), out nPageNumber);
			if (bOK)
			{
				this._ourPrintPreviewControl.StartPage = nPageNumber - 1;
			}
		}

		/// <summary>
		/// During a preview update this button cancels instead of closing, and the form stays open.
		/// The button is disabled while CancelPreview runs. The other toolstrip items are
		/// re-enabled only by OnPreviewControlPreviewUpdated.
		/// </summary>
		private void OnCloseButtonClick(object sender, System.EventArgs e)
		{
			if (this._bPreviewUpdating)
			{
				_closeToolStripButton.Enabled = false;
				this._ourPrintPreviewControl.CancelPreview();
				this._bCanceled = true;
				this._bPreviewUpdating = false;
				this._closeToolStripButton.Text = Strings.PreviewCloseButtonText;
				_closeToolStripButton.Enabled = true;
			}
			else
			{
				this.Close();
			}
		}

		private void OnPreviewControlPreviewUpdating(object sender, System.EventArgs e)
		{
			this._bPreviewUpdating = true;
			this._closeToolStripButton.Text = Strings.PreviewCancelButtonText;
			// Leaves only the close button, now labeled as cancel, active while pages are being
			// built.
			foreach (ToolStripItem item in this._toolStrip.Items)
			{
				if (item != this._closeToolStripButton)
				{
					item.Enabled = false;
				}
			}//foreach
		}

		private void OnPreviewControlPreviewUpdated(object sender, System.EventArgs e)
		{
			this._bPreviewUpdating = false;
			this._closeToolStripButton.Text = Strings.PreviewCloseButtonText;
			foreach (ToolStripItem item in this._toolStrip.Items)
			{
				// Re-enables every item, including any the user could not reach during the update.
				item.Enabled = true;
			}//foreach
		}

		private void OnPreviewControlNumPagesChanged(object sender, System.EventArgs e)
		{
			this._numPagesToolStripLabel.Text = this._ourPrintPreviewControl.NumPages.ToString();
		}

		private void OnPreviewControlStartPageChanged(object sender, System.EventArgs e)
		{
			// Converts to one-based for display; the designer's initial StartPage of -1 would show
			// "0".
			this._startPageToolStripTextBox.Text = (this._ourPrintPreviewControl.StartPage + 1).ToString();
		}

		private void OnPreviewControlZoomFactorChanged(object sender, System.EventArgs e)
		{
			if (this._ourPrintPreviewControl.AutoZoom)
			{
				this._zoomToolStripDropDownButton.Text = Strings.AutoZoom;
			}
			else
			{
				// Shows a whole-number percentage; for example, a factor of 0.333 becomes "33 %".
				this._zoomToolStripDropDownButton.Text = string.Format("{0:0} %", this._ourPrintPreviewControl.ZoomFactor * 100.0f);
			}

			// The custom item is always removed first, so at most one copy is in the list and it
			// disappears when a preset or auto zoom is chosen.
			if (this._zoomToolStripDropDownButton.DropDownItems.Contains(this._zoomCustomToolStripMenuItem))
			{
				this._zoomToolStripDropDownButton.DropDownItems.Remove(this._zoomCustomToolStripMenuItem);
			}

			ToolStripMenuItem checkedItem;
			
			// AutoZoom takes precedence over the factor. Presets are matched by exact float
			// equality, so any other value falls through to the custom item.
			if (this._ourPrintPreviewControl.AutoZoom)
			{
				checkedItem = this._zoomAutoToolStripMenuItem;
			}
			else if (this._ourPrintPreviewControl.ZoomFactor == 0.25f)
			{
				checkedItem = this._zoom25ToolStripMenuItem;
			}
			else if (this._ourPrintPreviewControl.ZoomFactor == 0.5f)
			{
				checkedItem = this._zoom50ToolStripMenuItem;
			}
			else if (this._ourPrintPreviewControl.ZoomFactor == 1.0f)
			{
				checkedItem = this._zoom100ToolStripMenuItem;
			}
			else if (this._ourPrintPreviewControl.ZoomFactor == 1.5f)
			{
				checkedItem = this._zoom150ToolStripMenuItem;
			}
			else if (this._ourPrintPreviewControl.ZoomFactor == 2.0f)
			{
				checkedItem = this._zoom200ToolStripMenuItem;
			}
			else if (this._ourPrintPreviewControl.ZoomFactor == 4.0f)
			{
				checkedItem = this._zoom400ToolStripMenuItem;
			}
			else
			{
				checkedItem = this._zoomCustomToolStripMenuItem;
			}

			// The dropdown lists presets from 400 % down to 25 %, then Auto and the enter item.
			// The custom item is inserted after the smallest preset above it, which keeps the list
			// descending. For example, 0.75 goes at index 4, between 100 % and 50 %. A factor
			// below 0.25 goes just before Auto, and 4.0 or more goes at the top.
			if (checkedItem == this._zoomCustomToolStripMenuItem)
			{
				// determine were to place custom item
				int index;
				if (this._ourPrintPreviewControl.ZoomFactor < 0.25f)
				{
					index = this._zoomToolStripDropDownButton.DropDownItems.IndexOf(this._zoom25ToolStripMenuItem) + 1;
				}
				else if (this._ourPrintPreviewControl.ZoomFactor < 0.5f)
				{
					index = this._zoomToolStripDropDownButton.DropDownItems.IndexOf(this._zoom50ToolStripMenuItem) + 1;
				}
				else if (this._ourPrintPreviewControl.ZoomFactor < 1.0f)
				{
					index = this._zoomToolStripDropDownButton.DropDownItems.IndexOf(this._zoom100ToolStripMenuItem) + 1;
				}
				else if (this._ourPrintPreviewControl.ZoomFactor < 1.5f)
				{
					index = this._zoomToolStripDropDownButton.DropDownItems.IndexOf(this._zoom150ToolStripMenuItem) + 1;
				}
				else if (this._ourPrintPreviewControl.ZoomFactor < 2.0f)
				{
					index = this._zoomToolStripDropDownButton.DropDownItems.IndexOf(this._zoom200ToolStripMenuItem) + 1;
				}
				else if (this._ourPrintPreviewControl.ZoomFactor < 4.0f)
				{
					index = this._zoomToolStripDropDownButton.DropDownItems.IndexOf(this._zoom400ToolStripMenuItem) + 1;
				}
				else
				{
					index = this._zoomToolStripDropDownButton.DropDownItems.IndexOf(this._zoom400ToolStripMenuItem);
				}

				this._zoomCustomToolStripMenuItem.Text = string.Format("{0:0} %", this._ourPrintPreviewControl.ZoomFactor * 100.0f);
				this._zoomToolStripDropDownButton.DropDownItems.Insert(index, this._zoomCustomToolStripMenuItem);
				
			}

			// The loop casts every dropdown entry to ToolStripMenuItem, so the dropdown must hold
			// only menu items. Exactly the chosen item ends up checked, and the enter-zoom item is
			// always unchecked.
			foreach (ToolStripMenuItem item in this._zoomToolStripDropDownButton.DropDownItems)
			{
				if (item == checkedItem)
				{
					item.Checked = true;
				}
				else
				{
					item.Checked = false;
				}
			}//foreach
		}

		#region IComponent interface
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Disposes the designer's component container when it exists; the base class then
				// disposes the child controls.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OurPrintPreviewDialog));
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._printToolStripButton = new System.Windows.Forms.ToolStripButton();
			this._toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this._zoomToolStripDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this._zoom400ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._zoom200ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._zoom150ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._zoom100ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._zoom50ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._zoom25ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._zoomAutoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._enterZoomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._zoomCustomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this._onePageToolStripButton = new System.Windows.Forms.ToolStripButton();
			this._twoPagesToolStripButton = new System.Windows.Forms.ToolStripButton();
			this._threePagesToolStripButton = new System.Windows.Forms.ToolStripButton();
			this._fourPagesToolStripButton = new System.Windows.Forms.ToolStripButton();
			this._sixPagesToolStripButton = new System.Windows.Forms.ToolStripButton();
			this._toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this._firstPageToolStripButton = new System.Windows.Forms.ToolStripButton();
			this._previousPageToolStripButton = new System.Windows.Forms.ToolStripButton();
			this._startPageToolStripTextBox = new System.Windows.Forms.ToolStripTextBox();
			this._toolStripLabel = new System.Windows.Forms.ToolStripLabel();
			this._numPagesToolStripLabel = new System.Windows.Forms.ToolStripLabel();
			this._nextPageToolStripButton = new System.Windows.Forms.ToolStripButton();
			this._closeToolStripButton = new System.Windows.Forms.ToolStripButton();
			this._lastPoolStripButton = new System.Windows.Forms.ToolStripButton();
			this._ourPrintPreviewControl = new PELTELOR.ElreVia.PrintEngine.OurPrintPreviewControl();
			this._toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// _toolStrip
			// 
			this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._printToolStripButton,
            this._toolStripSeparator1,
            this._zoomToolStripDropDownButton,
            this._toolStripSeparator2,
            this._onePageToolStripButton,
            this._twoPagesToolStripButton,
            this._threePagesToolStripButton,
            this._fourPagesToolStripButton,
            this._sixPagesToolStripButton,
            this._toolStripSeparator3,
            this._firstPageToolStripButton,
            this._previousPageToolStripButton,
            this._startPageToolStripTextBox,
            this._toolStripLabel,
            this._numPagesToolStripLabel,
            this._nextPageToolStripButton,
            this._closeToolStripButton,
            this._lastPoolStripButton});
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.Name = "_toolStrip";
			// 
			// _printToolStripButton
			// 
			this._printToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._printToolStripButton.Image = global::PELTELOR.ElreVia.PrintEngine.Strings.PrintSmall;
			resources.ApplyResources(this._printToolStripButton, "_printToolStripButton");
			this._printToolStripButton.Name = "_printToolStripButton";
			this._printToolStripButton.Click += new System.EventHandler(this.OnPrintButtonClick);
			// 
			// _toolStripSeparator1
			// 
			this._toolStripSeparator1.Name = "_toolStripSeparator1";
			resources.ApplyResources(this._toolStripSeparator1, "_toolStripSeparator1");
			// 
			// _zoomToolStripDropDownButton
			// 
			this._zoomToolStripDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._zoom400ToolStripMenuItem,
            this._zoom200ToolStripMenuItem,
            this._zoom150ToolStripMenuItem,
            this._zoom100ToolStripMenuItem,
            this._zoom50ToolStripMenuItem,
            this._zoom25ToolStripMenuItem,
            this._zoomAutoToolStripMenuItem,
            this._enterZoomToolStripMenuItem,
            this._zoomCustomToolStripMenuItem});
			this._zoomToolStripDropDownButton.Image = global::PELTELOR.ElreVia.PrintEngine.Strings.Zoom;
			resources.ApplyResources(this._zoomToolStripDropDownButton, "_zoomToolStripDropDownButton");
			this._zoomToolStripDropDownButton.Name = "_zoomToolStripDropDownButton";
			// 
			// _zoom400ToolStripMenuItem
			// 
			this._zoom400ToolStripMenuItem.Name = "_zoom400ToolStripMenuItem";
			resources.ApplyResources(this._zoom400ToolStripMenuItem, "_zoom400ToolStripMenuItem");
			this._zoom400ToolStripMenuItem.Click += new System.EventHandler(this.OnZoom400ButtonClick);
			// 
			// _zoom200ToolStripMenuItem
			// 
			this._zoom200ToolStripMenuItem.Name = "_zoom200ToolStripMenuItem";
			resources.ApplyResources(this._zoom200ToolStripMenuItem, "_zoom200ToolStripMenuItem");
			this._zoom200ToolStripMenuItem.Click += new System.EventHandler(this.OnZoom200ButtonClick);
			// 
			// _zoom150ToolStripMenuItem
			// 
			this._zoom150ToolStripMenuItem.Name = "_zoom150ToolStripMenuItem";
			resources.ApplyResources(this._zoom150ToolStripMenuItem, "_zoom150ToolStripMenuItem");
			this._zoom150ToolStripMenuItem.Click += new System.EventHandler(this.OnZoom150ButtonClick);
			// 
			// _zoom100ToolStripMenuItem
			// 
			this._zoom100ToolStripMenuItem.Name = "_zoom100ToolStripMenuItem";
			resources.ApplyResources(this._zoom100ToolStripMenuItem, "_zoom100ToolStripMenuItem");
			this._zoom100ToolStripMenuItem.Click += new System.EventHandler(this.OnZoom100ButtonClick);
			// 
			// _zoom50ToolStripMenuItem
			// 
			this._zoom50ToolStripMenuItem.Name = "_zoom50ToolStripMenuItem";
			resources.ApplyResources(this._zoom50ToolStripMenuItem, "_zoom50ToolStripMenuItem");
			this._zoom50ToolStripMenuItem.Click += new System.EventHandler(this.OnZoom50ButtonClick);
			// 
			// _zoom25ToolStripMenuItem
			// 
			this._zoom25ToolStripMenuItem.Name = "_zoom25ToolStripMenuItem";
			resources.ApplyResources(this._zoom25ToolStripMenuItem, "_zoom25ToolStripMenuItem");
			this._zoom25ToolStripMenuItem.Click += new System.EventHandler(this.OnZoom25ButtonClick);
			// 
			// _zoomAutoToolStripMenuItem
			// 
			this._zoomAutoToolStripMenuItem.Name = "_zoomAutoToolStripMenuItem";
			resources.ApplyResources(this._zoomAutoToolStripMenuItem, "_zoomAutoToolStripMenuItem");
			this._zoomAutoToolStripMenuItem.Click += new System.EventHandler(this.OnAutoZoomButtonClick);
			// 
			// _enterZoomToolStripMenuItem
			// 
			this._enterZoomToolStripMenuItem.Name = "_enterZoomToolStripMenuItem";
			resources.ApplyResources(this._enterZoomToolStripMenuItem, "_enterZoomToolStripMenuItem");
			this._enterZoomToolStripMenuItem.Click += new System.EventHandler(this.OnZoomCustomButtonClick);
			// 
			// _zoomCustomToolStripMenuItem
			// 
			this._zoomCustomToolStripMenuItem.Name = "_zoomCustomToolStripMenuItem";
			resources.ApplyResources(this._zoomCustomToolStripMenuItem, "_zoomCustomToolStripMenuItem");
			// 
			// _toolStripSeparator2
			// 
			this._toolStripSeparator2.Name = "_toolStripSeparator2";
			resources.ApplyResources(this._toolStripSeparator2, "_toolStripSeparator2");
			// 
			// _onePageToolStripButton
			// 
			this._onePageToolStripButton.CheckOnClick = true;
			this._onePageToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._onePageToolStripButton.Image = global::PELTELOR.ElreVia.PrintEngine.Strings.OnePage;
			resources.ApplyResources(this._onePageToolStripButton, "_onePageToolStripButton");
			this._onePageToolStripButton.Name = "_onePageToolStripButton";
			this._onePageToolStripButton.Click += new System.EventHandler(this.OnShowOnePageButtonClick);
			// 
			// _twoPagesToolStripButton
			// 
			this._twoPagesToolStripButton.CheckOnClick = true;
			this._twoPagesToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._twoPagesToolStripButton.Image = global::PELTELOR.ElreVia.PrintEngine.Strings.TwoPages;
			resources.ApplyResources(this._twoPagesToolStripButton, "_twoPagesToolStripButton");
			this._twoPagesToolStripButton.Name = "_twoPagesToolStripButton";
			this._twoPagesToolStripButton.Click += new System.EventHandler(this.OnShowTwoPagesButtonClick);
			// 
			// _threePagesToolStripButton
			// 
			this._threePagesToolStripButton.CheckOnClick = true;
			this._threePagesToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._threePagesToolStripButton.Image = global::PELTELOR.ElreVia.PrintEngine.Strings.ThreePages;
			resources.ApplyResources(this._threePagesToolStripButton, "_threePagesToolStripButton");
			this._threePagesToolStripButton.Name = "_threePagesToolStripButton";
			this._threePagesToolStripButton.Click += new System.EventHandler(this.OnShowThreePagesButtonClick);
			// 
			// _fourPagesToolStripButton
			// 
			this._fourPagesToolStripButton.CheckOnClick = true;
			this._fourPagesToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._fourPagesToolStripButton.Image = global::PELTELOR.ElreVia.PrintEngine.Strings.FourPages;
			resources.ApplyResources(this._fourPagesToolStripButton, "_fourPagesToolStripButton");
			this._fourPagesToolStripButton.Name = "_fourPagesToolStripButton";
			this._fourPagesToolStripButton.Click += new System.EventHandler(this.OnShowFourPagesButtonClick);
			// 
			// _sixPagesToolStripButton
			// 
			this._sixPagesToolStripButton.CheckOnClick = true;
			this._sixPagesToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._sixPagesToolStripButton.Image = global::PELTELOR.ElreVia.PrintEngine.Strings.SixPages;
			resources.ApplyResources(this._sixPagesToolStripButton, "_sixPagesToolStripButton");
			this._sixPagesToolStripButton.Name = "_sixPagesToolStripButton";
			this._sixPagesToolStripButton.Click += new System.EventHandler(this.OnShowSixPagesButtonClick);
			// 
			// _toolStripSeparator3
			// 
			this._toolStripSeparator3.Name = "_toolStripSeparator3";
			resources.ApplyResources(this._toolStripSeparator3, "_toolStripSeparator3");
			// 
			// _firstPageToolStripButton
			// 
			this._firstPageToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._firstPageToolStripButton.Image = global::PELTELOR.ElreVia.PrintEngine.Strings.First;
			resources.ApplyResources(this._firstPageToolStripButton, "_firstPageToolStripButton");
			this._firstPageToolStripButton.Name = "_firstPageToolStripButton";
			this._firstPageToolStripButton.Click += new System.EventHandler(this.OnShowFirstPageButtonClick);
			// 
			// _previousPageToolStripButton
			// 
			this._previousPageToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._previousPageToolStripButton.Image = global::PELTELOR.ElreVia.PrintEngine.Strings.Previous;
			resources.ApplyResources(this._previousPageToolStripButton, "_previousPageToolStripButton");
			this._previousPageToolStripButton.Name = "_previousPageToolStripButton";
			this._previousPageToolStripButton.Click += new System.EventHandler(this.OnShowPreviousPageButtonClick);
			// 
			// _startPageToolStripTextBox
			// 
			this._startPageToolStripTextBox.AcceptsReturn = true;
			resources.ApplyResources(this._startPageToolStripTextBox, "_startPageToolStripTextBox");
			this._startPageToolStripTextBox.BackColor = System.Drawing.SystemColors.Window;
			this._startPageToolStripTextBox.Name = "_startPageToolStripTextBox";
			this._startPageToolStripTextBox.ShortcutsEnabled = false;
			this._startPageToolStripTextBox.Enter += new System.EventHandler(this.OnStartPageTextBoxEnter);
			this._startPageToolStripTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnStartPageTextBoxKeyPress);
			this._startPageToolStripTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnStartPageTextBoxValidating);
			// 
			// _toolStripLabel
			// 
			resources.ApplyResources(this._toolStripLabel, "_toolStripLabel");
			this._toolStripLabel.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
			this._toolStripLabel.Name = "_toolStripLabel";
			// 
			// _numPagesToolStripLabel
			// 
			resources.ApplyResources(this._numPagesToolStripLabel, "_numPagesToolStripLabel");
			this._numPagesToolStripLabel.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
			this._numPagesToolStripLabel.Name = "_numPagesToolStripLabel";
			// 
			// _nextPageToolStripButton
			// 
			this._nextPageToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._nextPageToolStripButton.Image = global::PELTELOR.ElreVia.PrintEngine.Strings.Next;
			resources.ApplyResources(this._nextPageToolStripButton, "_nextPageToolStripButton");
			this._nextPageToolStripButton.Name = "_nextPageToolStripButton";
			this._nextPageToolStripButton.Click += new System.EventHandler(this.OnShowNextPageButtonClick);
			// 
			// _closeToolStripButton
			// 
			this._closeToolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this._closeToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this._closeToolStripButton, "_closeToolStripButton");
			this._closeToolStripButton.Name = "_closeToolStripButton";
			this._closeToolStripButton.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this._closeToolStripButton.Click += new System.EventHandler(this.OnCloseButtonClick);
			// 
			// _lastPoolStripButton
			// 
			this._lastPoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._lastPoolStripButton.Image = global::PELTELOR.ElreVia.PrintEngine.Strings.Last;
			resources.ApplyResources(this._lastPoolStripButton, "_lastPoolStripButton");
			this._lastPoolStripButton.Name = "_lastPoolStripButton";
			this._lastPoolStripButton.Click += new System.EventHandler(this.OnShowLastPageButtonClick);
			// 
			// _ourPrintPreviewControl
			// 
			resources.ApplyResources(this._ourPrintPreviewControl, "_ourPrintPreviewControl");
			this._ourPrintPreviewControl.AutoZoom = true;
			this._ourPrintPreviewControl.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this._ourPrintPreviewControl.Columns = 1;
			this._ourPrintPreviewControl.Cursor = System.Windows.Forms.Cursors.Default;
			this._ourPrintPreviewControl.Document = null;
			this._ourPrintPreviewControl.ForeColor = System.Drawing.Color.White;
			this._ourPrintPreviewControl.Name = "_ourPrintPreviewControl";
			this._ourPrintPreviewControl.Rows = 1;
			this._ourPrintPreviewControl.StartPage = -1;
			this._ourPrintPreviewControl.ZoomFactor = 1F;
			this._ourPrintPreviewControl.PreviewUpdating += new System.EventHandler(this.OnPreviewControlPreviewUpdating);
			this._ourPrintPreviewControl.PreviewUpdated += new System.EventHandler(this.OnPreviewControlPreviewUpdated);
			this._ourPrintPreviewControl.StartPageChanged += new System.EventHandler(this.OnPreviewControlStartPageChanged);
			this._ourPrintPreviewControl.NumPagesChanged += new System.EventHandler(this.OnPreviewControlNumPagesChanged);
			this._ourPrintPreviewControl.ZoomFactorChanged += new System.EventHandler(this.OnPreviewControlZoomFactorChanged);
			// 
			// OurPrintPreviewDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._ourPrintPreviewControl);
			this.Controls.Add(this._toolStrip);
			this.MinimizeBox = false;
			this.Name = "OurPrintPreviewDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
