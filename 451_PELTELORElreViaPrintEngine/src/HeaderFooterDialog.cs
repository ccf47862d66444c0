/*
 * Gives a modal form for editing a header or footer laid out as a grid of cells. It works on a
 * clone of the caller's object, so edits leave the dialog only through the HeaderFooter property.
 * The caller constructs the dialog, calls Initialize with the object and a preview width, shows
 * it, and reads HeaderFooter after OK. The selected cell is held in _nSelectedRow and
 * _nSelectedColumn and mirrored in the preview control, which draws the same clone and is
 * repainted after each change. Each control handler writes one setting into the model and calls
 * UpdateControlStates, which reads the model back into the controls while _bDuringUpdate keeps the
 * handlers it triggers from acting.
 */
using System;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PrintEngine
{
	
	#region Class HeaderFooterDialog
	
	
	/// <summary>
	/// The HeaderFooterDialog allows the user to edit the content and layout of a header or footer using a grid.
	/// </summary>
	
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_page_setup.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Page_Setup.htm")]
	[AssociatedOnlineHelpTopic("core.PrintEngine.Print.chm::/Page_Setup....htm")]
	public class HeaderFooterDialog : System.Windows.Forms.Form
	{
		#region private fields

		// Editee
		private HeaderFooter _headerFooter = new HeaderFooter();
		/// <summary>
		/// Starting value only; Initialize overwrites it before handing it to the preview control.
		/// </summary>
		private int _nPreviewWidth = 1800;
		
		// Situation
		private bool _bDuringUpdate;
		
		/// <summary>
		/// A value of -1 marks that no cell is selected. UpdateControlStates disables the format
		/// and content groups while either index is negative, and every setter call passes these
		/// two indices as they stand.
		/// </summary>
		private int _nSelectedRow = -1;
		private int _nSelectedColumn = -1;
		
		// Controls
		private System.Windows.Forms.GroupBox _overallSettingsGroupBox;
		private System.Windows.Forms.NumericUpDown _columnsUpDown;
		private System.Windows.Forms.Label _columnsLabel;
		private System.Windows.Forms.Label _horizontalAlignmentLabel;
		private System.Windows.Forms.ComboBox _horizontalAlignmentComboBox;
		private System.Windows.Forms.ComboBox _verticalAlignmentComboBox;
		private System.Windows.Forms.Label _verticalAlignmentLabel;
		private System.Windows.Forms.Label _orientationLabel;
		private System.Windows.Forms.NumericUpDown _orientationUpDown;
		private System.Windows.Forms.Label _orientationUnitLabel;
		private System.Windows.Forms.NumericUpDown _columnSpanningUpDown;
		private System.Windows.Forms.Label _columnSpanningLabel;
		private System.Windows.Forms.CheckBox _lineWrapCheckBox;
		private System.Windows.Forms.CheckBox _leftEdgeCheckBox;
		private System.Windows.Forms.Label _fontLabel;
		private System.Windows.Forms.CheckBox _topEdgeCheckBox;
		private System.Windows.Forms.CheckBox _rightEdgeCheckBox;
		private System.Windows.Forms.CheckBox _bottomEdgeCheckBox;
		private System.Windows.Forms.CheckBox _fillCheckBox;
		private System.Windows.Forms.CheckBox _widthCheckBox;
		private System.Windows.Forms.ComboBox _widthComboBox;
		private System.Windows.Forms.TextBox _fontTextBox;
		private System.Windows.Forms.Button _fontButton;
		private PELTELOR.ElreVia.Controls.Controls.ColorPicker _leftEdgeColorPicker;
		private PELTELOR.ElreVia.Controls.Controls.ColorPicker _topEdgeColorPicker;
		private PELTELOR.ElreVia.Controls.Controls.ColorPicker _rightEdgeColorPicker;
		private PELTELOR.ElreVia.Controls.Controls.ColorPicker _bottomEdgeColorPicker;
		private PELTELOR.ElreVia.Controls.Controls.ColorPicker _fillColorPicker;
		private System.Windows.Forms.Label _bottomEdgeUnitLabel;
		private System.Windows.Forms.Label _rightEdgeUnitLabel;
		private System.Windows.Forms.Label _topEdgeUnitLabel;
		private System.Windows.Forms.Label _leftEdgeUnitLabel;
		private System.Windows.Forms.NumericUpDown _bottomEdgeUpDown;
		private System.Windows.Forms.NumericUpDown _rightEdgeUpDown;
		private System.Windows.Forms.NumericUpDown _topEdgeUpDown;
		private System.Windows.Forms.NumericUpDown _leftEdgeUpDown;
		private System.Windows.Forms.GroupBox _formatGroupBox;
		private System.Windows.Forms.GroupBox _contentGroupBox;
		private System.Windows.Forms.RadioButton _textRadioButton;
		private System.Windows.Forms.TextBox _contentTextBox;
		private System.Windows.Forms.RadioButton _pictureRadioButton;
		private System.Windows.Forms.PictureBox _pictureBox;
		private System.Windows.Forms.Button _pictureButton;
		private System.Windows.Forms.Button _placeholderButton;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Label _heightLabel;
		private System.Windows.Forms.Label _heightUnitLabel;
		private System.Windows.Forms.NumericUpDown _rowsUpDown;
		private System.Windows.Forms.Label _rowsLabel;
		private System.Windows.Forms.NumericUpDown _rowSpanningUpDown;
		private System.Windows.Forms.Label _rowSpanningLabel;
		private HeaderFooterPreviewControl _previewControl;
		private System.Windows.Forms.NumericUpDown _heightUpDown;
		private System.Windows.Forms.FontDialog _fontDialog;
		private System.Windows.Forms.NumericUpDown _relativeWidthUpDown;
		private System.Windows.Forms.NumericUpDown _absoluteWidthUpDown;
		private System.Windows.Forms.ContextMenu _placeholderMenu;
		private System.Windows.Forms.MenuItem _pageMenuItem;
		private System.Windows.Forms.MenuItem _pagesMenuItem;
		private System.Windows.Forms.MenuItem _dateMenuItem;
		private System.Windows.Forms.MenuItem _timeMenuItem;
		private System.Windows.Forms.MenuItem _pathMenuItem;
		private System.Windows.Forms.MenuItem _fileMenuItem;
		private System.Windows.Forms.MenuItem _chapterMenuItem;
		private System.Windows.Forms.MenuItem _separator1;
		private System.Windows.Forms.MenuItem _sizeMenuItem;
		private System.Windows.Forms.MenuItem _msdosNameMenuItem;
		private System.Windows.Forms.MenuItem _createdMenuItem;
		private System.Windows.Forms.MenuItem _changedMenuItem;
		private System.Windows.Forms.MenuItem _lastAccessMenuItem;
		private System.Windows.Forms.MenuItem _attributesMenuItem;
		private System.Windows.Forms.MenuItem _profileMenuItem;
		private System.Windows.Forms.MenuItem _separator2;
		private System.Windows.Forms.MenuItem _companyMenuItem;
		private System.Windows.Forms.MenuItem _titleMenuItem;
		private System.Windows.Forms.MenuItem _versionMenuItem;
		private System.Windows.Forms.MenuItem _defaultNamespaceMenuItem;
		private System.Windows.Forms.MenuItem _authorMenuItem;
		private System.Windows.Forms.MenuItem _descriptionMenuItem;
		private System.Windows.Forms.OpenFileDialog _openFileDialog;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;
		
		#endregion


		#region Constructor & Destructor
		
		/// <summary>
		/// Construction.
		/// </summary>
		public HeaderFooterDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// Initializes the dialog before it is shown to the user.
		/// </summary>
		/// <param name="stCaption">The caption of the dialog.</param>
		/// <param name="headerFooter">The header/footer to edit.</param>
		/// <param name="nPreviewWidth">The width of the preview in twips.</param>
		public void Initialize(string stCaption, HeaderFooter headerFooter, int nPreviewWidth)
		{
			// Both arguments are required; a null caption or object throws before any field is
			// touched, so a failed call leaves the dialog as constructed.
			if (stCaption == null)
			{
				throw new System.ArgumentNullException("stCaption");
			}
			if (headerFooter == null)
			{
				throw new System.ArgumentNullException("headerFooter");
			}
			Text = stCaption;
			// The dialog edits a clone, so the caller's object stays unchanged when the user
			// cancels. The edited clone is what the HeaderFooter property returns afterwards.
			_headerFooter = (HeaderFooter)(((GenericObject2)headerFooter).Clone());
			_nPreviewWidth = nPreviewWidth;
			// The preview control receives the same clone reference, so each setter call on
			// _headerFooter shows up in the preview once it is refreshed.
			_previewControl.HeaderFooter = _headerFooter;
			_previewControl.PreviewWidth = _nPreviewWidth;
			
			// Select the top-left cell only when the grid has at least one row and one column;
			// otherwise both indices stay at -1 and the editing groups start disabled.
			if (_headerFooter.Rows > 0 && _headerFooter.Columns > 0)
			{
				_nSelectedRow = 0;
				_nSelectedColumn = 0;
				_previewControl.SelectedRow = 0;
				_previewControl.SelectedColumn = 0;
			}
		}
		
		/// <summary>
		/// Gets the header/footer after the dialog is closed. 
		/// </summary>
		public HeaderFooter HeaderFooter
		{
			// Returns the edited clone whether the dialog closed with OK or Cancel, so the caller
			// must check the dialog result before using it.
			get 
			{
				return _headerFooter;
			}
		}

		#endregion

		#region overrides of inherited methods
		
		/// <summary>
		/// Clean up any resources
		/// </summary>
		protected override void Dispose(bool disposing )
		{
			// Designer-created components are disposed only on an explicit Dispose, not when
			// called from a finalizer.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// This event occurs when the dialog is first loaded but before it is shown to the user.
		/// </summary>
		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad (e);
			
			try
			{
				// The guard keeps these assignments from running WidthChanged and writing a column
				// width into the model before any cell has been shown.
				_bDuringUpdate = true;
				// Gives both width spin boxes a starting value inside their ranges, so the one
				// hidden for the current cell already holds a value when the user switches the
				// width type. UpdateControlStates then overwrites the visible one from the
				// selected column.
				_relativeWidthUpDown.Value = new decimal(25);
				_absoluteWidthUpDown.Value = new decimal(5);
				_widthComboBox.SelectedIndex = 0;
			}
			finally
			{
				_bDuringUpdate = false;
			}
			// Runs after the guard is cleared because UpdateControlStates sets and clears the
			// guard itself.
			UpdateControlStates();
		}

		#endregion
		
		#region helper methods
		
		/// <summary>
		/// Copies the model state of the selected cell, its column and its row into the controls,
		/// sets which controls are enabled, and repaints the preview. Every handler calls it after
		/// writing to the model, so it is the one path by which the form reflects the model.
		/// </summary>
		private void UpdateControlStates()
		{
			try
			{
				// Setting a control's Value, Checked, SelectedIndex or Text raises its change
				// event. With the guard set, those handlers return at once instead of writing the
				// value back and calling this method again.
				_bDuringUpdate = true;
				_rowsUpDown.Value = _headerFooter.Rows;
				_columnsUpDown.Value = _headerFooter.Columns;
				
				// Keeps the selection inside the grid after rows or columns shrink. With row 3
				// selected and Rows lowered to 2, Min(1, 3) moves the selection to row 1; with
				// Rows at 0 it becomes -1. Min never raises a -1 selection, so after the grid
				// grows from empty the groups stay disabled until a cell is clicked in the
				// preview.
				_nSelectedRow = System.Math.Min(_headerFooter.Rows - 1, _nSelectedRow);
				_nSelectedColumn = System.Math.Min(_headerFooter.Columns - 1, _nSelectedColumn);
				// An empty dimension or a negative index leaves no cell to edit. The format and
				// content groups are disabled, and their controls keep whatever values they last
				// showed.
				if (_headerFooter.Rows == 0 || _headerFooter.Columns == 0 || _nSelectedRow < 0 || _nSelectedColumn < 0)
				{
					_formatGroupBox.Enabled = false;
					_contentGroupBox.Enabled = false;
				}
				else
				{
					_formatGroupBox.Enabled = true;
					_contentGroupBox.Enabled = true;
				
					// Combo indices 0, 1 and 2 stand for Near, Center and Far. Any other alignment
					// value shows as index 0, matching the default branch in the combo handler.
					switch (_headerFooter.GetHorizontalAlignment(_nSelectedRow, _nSelectedColumn))
					{
						case StringAlignment.Near:
						default:
							_horizontalAlignmentComboBox.SelectedIndex = 0;
							break;
                        
						case StringAlignment.Center:
							_horizontalAlignmentComboBox.SelectedIndex = 1;
							break;
                        
						case StringAlignment.Far:
							_horizontalAlignmentComboBox.SelectedIndex = 2;
							break;
					}
				
					switch (_headerFooter.GetVerticalAlignment(_nSelectedRow, _nSelectedColumn))
					{
						case StringAlignment.Near:
						default:
							_verticalAlignmentComboBox.SelectedIndex = 0;
							break;
                        
						case StringAlignment.Center:
							_verticalAlignmentComboBox.SelectedIndex = 1;
							break;
                        
						case StringAlignment.Far:
							_verticalAlignmentComboBox.SelectedIndex = 2;
							break;
					}
				
					_orientationUpDown.Value = _headerFooter.GetOrientation(_nSelectedRow, _nSelectedColumn);
					_rowSpanningUpDown.Value = _headerFooter.GetRowSpanning(_nSelectedRow, _nSelectedColumn);
					_columnSpanningUpDown.Value = _headerFooter.GetColumnSpanning(_nSelectedRow, _nSelectedColumn);
				
					// Width belongs to the whole column and height to the whole row, so editing
					// either while one cell is selected changes every cell sharing that column or
					// row.
					IColumnWidth columnWidth = _headerFooter.GetColumnWidth(_nSelectedColumn);
					if (columnWidth is RelativeColumnWidth)
					{
						_widthCheckBox.Checked = true;
						_widthComboBox.SelectedIndex = 0;
						// The model keeps relative width in tenths of the shown value: a stored
						// 250 displays as 25, and WidthChanged multiplies by 10 on the way back.
						// After division the value must lie within the spin box range of 1 to 99,
						// since setting Value outside Minimum or Maximum throws.
						_relativeWidthUpDown.Value = (decimal)((RelativeColumnWidth)columnWidth).Width / 10;
						_relativeWidthUpDown.Visible = true;
						_absoluteWidthUpDown.Visible = false;
					}
					else if (columnWidth is AbsoluteColumnWidth)
					{
						_widthCheckBox.Checked = true;
						_widthComboBox.SelectedIndex = 1;
						// Absolute width is stored in hundredths: a stored 500 shows as 5.0,
						// inside the spin box range of 0.1 to 16.
						_absoluteWidthUpDown.Value = (decimal)((AbsoluteColumnWidth)columnWidth).Width / 100;
						_absoluteWidthUpDown.Visible = true;
						_relativeWidthUpDown.Visible = false;
					}
					else
					{
						// For any other width kind, such as the greedy width WidthChanged writes
						// when the box is cleared, only the check box changes. The combo and spin
						// boxes keep their values and are disabled further down.
						_widthCheckBox.Checked = false;
					}
				
					// Row height is also stored in hundredths, so a stored 150 displays as 1.5,
					// inside the range of 0.1 to 16.
					_heightUpDown.Value = (decimal)_headerFooter.GetRowHeight(_nSelectedRow) / 100;
				
					_fontTextBox.Text = Common.GetFontString(_headerFooter.GetFont(_nSelectedRow, _nSelectedColumn));
					// The font box previews the cell's text color on its fill color, whatever Draw
					// state the fill has.
					_fontTextBox.ForeColor = _headerFooter.GetForeColor(_nSelectedRow, _nSelectedColumn);
					_fontTextBox.BackColor = _headerFooter.GetInterior(_nSelectedRow, _nSelectedColumn).Color;
				
					ICellBorder leftBorder = _headerFooter.GetLeftBorder(_nSelectedRow, _nSelectedColumn);
					ICellBorder topBorder = _headerFooter.GetTopBorder(_nSelectedRow, _nSelectedColumn);
					ICellBorder rightBorder = _headerFooter.GetRightBorder(_nSelectedRow, _nSelectedColumn);
					ICellBorder bottomBorder = _headerFooter.GetBottomBorder(_nSelectedRow, _nSelectedColumn);
					ICellInterior interior = _headerFooter.GetInterior(_nSelectedRow, _nSelectedColumn);
					
					_leftEdgeCheckBox.Checked = leftBorder.Draw;
					_leftEdgeColorPicker.Color = leftBorder.Color;
					// Thickness is converted from float to decimal and must lie between 0.25 and
					// 6, the spin box range set in InitializeComponent.
					_leftEdgeUpDown.Value = (decimal)leftBorder.Thickness;
					_topEdgeCheckBox.Checked = topBorder.Draw;
					_topEdgeColorPicker.Color = topBorder.Color;
					_topEdgeUpDown.Value = (decimal)topBorder.Thickness;
					_rightEdgeCheckBox.Checked = rightBorder.Draw;
					_rightEdgeColorPicker.Color = rightBorder.Color;
					_rightEdgeUpDown.Value = (decimal)rightBorder.Thickness;
					_bottomEdgeCheckBox.Checked = bottomBorder.Draw;
					_bottomEdgeColorPicker.Color = bottomBorder.Color;
					_bottomEdgeUpDown.Value = (decimal)bottomBorder.Thickness;
					_fillCheckBox.Checked = interior.Draw;
					_fillColorPicker.Color = interior.Color;
				
					_lineWrapCheckBox.Checked = _headerFooter.GetWrapLines(_nSelectedRow, _nSelectedColumn);
				
					ICellContent cellContent = _headerFooter.GetContent(_nSelectedRow, _nSelectedColumn);
					// Content that is neither text nor picture leaves the radio buttons and
					// content controls as they were.
					if (cellContent is TextCellContent)
					{
						_textRadioButton.Checked = true;
						_contentTextBox.Text = ((TextCellContent)cellContent).Text;
					}
					else if (cellContent is PictureCellContent)
					{
						try
						{
							_pictureRadioButton.Checked = true;
							_pictureBox.Image = ((PictureCellContent)cellContent).Image;
							// Tag keeps the raw image bytes next to the displayed image.
							// ContentChanged reads them back to rebuild picture content when the
							// user toggles the radio buttons.
							_pictureBox.Tag = ((PictureCellContent)cellContent).ImageData;
						}
						catch {}
					}
				}
			}
			finally
			{
				// Cleared in finally so that an exception while filling the controls cannot leave
				// every handler switched off.
				_bDuringUpdate = false;
			}
			
			// Enabled states are set after the guard is cleared because the handlers do not react
			// to them. They follow the check boxes as just written or, when the groups are
			// disabled, as the user last left them.
			_relativeWidthUpDown.Enabled = _widthCheckBox.Checked;
			_absoluteWidthUpDown.Enabled = _widthCheckBox.Checked;
			_widthComboBox.Enabled = _widthCheckBox.Checked;
			_leftEdgeColorPicker.Enabled = _leftEdgeCheckBox.Checked;
			_leftEdgeUpDown.Enabled = _leftEdgeCheckBox.Checked;
			_leftEdgeUnitLabel.Enabled = _leftEdgeCheckBox.Checked;
			_topEdgeColorPicker.Enabled = _topEdgeCheckBox.Checked;
			_topEdgeUpDown.Enabled = _topEdgeCheckBox.Checked;
			_topEdgeUnitLabel.Enabled = _topEdgeCheckBox.Checked;
			_rightEdgeColorPicker.Enabled = _rightEdgeCheckBox.Checked;
			_rightEdgeUpDown.Enabled = _rightEdgeCheckBox.Checked;
			_rightEdgeUnitLabel.Enabled = _rightEdgeCheckBox.Checked;
			_bottomEdgeColorPicker.Enabled = _bottomEdgeCheckBox.Checked;
			_bottomEdgeUpDown.Enabled = _bottomEdgeCheckBox.Checked;
			_bottomEdgeUnitLabel.Enabled = _bottomEdgeCheckBox.Checked;
			_fillColorPicker.Enabled = _fillCheckBox.Checked;
			_contentTextBox.Enabled = _textRadioButton.Checked;
			_placeholderButton.Enabled = _textRadioButton.Checked;
			_pictureBox.Enabled = _pictureRadioButton.Checked;
			_pictureButton.Enabled = _pictureRadioButton.Checked;
			// Repaints the preview, which draws the same HeaderFooter object and so shows the
			// change just made.
			_previewControl.Refresh();
		}
		
		/// <summary>
		/// Builds a width from the check box, the type combo and the matching spin box, and assigns
		/// it to the selected column. A relative 25 becomes RelativeColumnWidth(250), an absolute
		/// 5.0 becomes AbsoluteColumnWidth(500), and a cleared check box gives a GreedyColumnWidth.
		/// </summary>
		private void WidthChanged()
		{		
			ColumnWidth width;
			if (_widthCheckBox.Checked)
			{
				if (_widthComboBox.SelectedIndex == 0)
				{
					width = new RelativeColumnWidth((int)(_relativeWidthUpDown.Value * 10));
				}
				else
				{
					width = new AbsoluteColumnWidth((int)(_absoluteWidthUpDown.Value * 100));
				}
			}
			else
			{
				width = new GreedyColumnWidth();
			}
			
			_headerFooter.SetColumnWidth(_nSelectedColumn, width);
			UpdateControlStates();
		}
		
		/// <summary>
		/// Each edge method rebuilds the whole border from its three controls, so changing only the
		/// color also writes the current Draw flag and thickness. TopEdgeChanged, RightEdgeChanged
		/// and BottomEdgeChanged work the same way.
		/// </summary>
		private void LeftEdgeChanged()
		{
			CellBorder leftBorder = new CellBorder(_leftEdgeCheckBox.Checked, (float)_leftEdgeUpDown.Value, _leftEdgeColorPicker.Color);
			_headerFooter.SetLeftBorder(_nSelectedRow, _nSelectedColumn, leftBorder);
			UpdateControlStates();
		}
		
		private void TopEdgeChanged()
		{
			CellBorder topBorder = new CellBorder(_topEdgeCheckBox.Checked, (float)_topEdgeUpDown.Value, _topEdgeColorPicker.Color);
			_headerFooter.SetTopBorder(_nSelectedRow, _nSelectedColumn, topBorder);
			UpdateControlStates();
		}
		
		private void RightEdgeChanged()
		{
			CellBorder rightBorder = new CellBorder(_rightEdgeCheckBox.Checked, (float)_rightEdgeUpDown.Value, _rightEdgeColorPicker.Color);
			_headerFooter.SetRightBorder(_nSelectedRow, _nSelectedColumn, rightBorder);
			UpdateControlStates();
		}
		
		private void BottomEdgeChanged()
		{
			CellBorder bottomBorder = new CellBorder(_bottomEdgeCheckBox.Checked, (float)_bottomEdgeUpDown.Value, _bottomEdgeColorPicker.Color);
			_headerFooter.SetBottomBorder(_nSelectedRow, _nSelectedColumn, bottomBorder);
			UpdateControlStates();
		}
		
		/// <summary>
		/// The fill keeps only a Draw flag and a color, with no thickness.
		/// </summary>
		private void FillChanged()
		{
			CellInterior interior = new CellInterior(_fillCheckBox.Checked, _fillColorPicker.Color);
			_headerFooter.SetInterior(_nSelectedRow, _nSelectedColumn, interior);
			UpdateControlStates();
		}
		
		/// <summary>
		/// Rebuilds the content from whichever radio button is checked. Switching kinds raises
		/// CheckedChanged on both radio buttons, so this runs twice and stores the same content
		/// both times. For a picture, Tag is null until a picture has been loaded or shown, and
		/// that null is passed to PictureCellContent as is.
		/// </summary>
		private void ContentChanged()
		{
			CellContent cellContent;
			if (_textRadioButton.Checked)
			{
				cellContent = new TextCellContent(_contentTextBox.Text);
			}
			else
			{
				cellContent = new PictureCellContent((byte[])_pictureBox.Tag);
			}
			_headerFooter.SetContent(_nSelectedRow, _nSelectedColumn, cellContent);
			UpdateControlStates();
		}
		
		/// <summary>
		/// Replaces the current selection, or inserts at the caret, with the token. This raises
		/// TextChanged, so ContentChanged stores the new text in the cell. A selection length of 0
		/// leaves the caret after the token, and Focus returns the keyboard to the text box.
		/// </summary>
		private void InsertText(string stText)
		{
			_contentTextBox.SelectedText = stText;
			_contentTextBox.SelectionLength = 0;
			_contentTextBox.Focus();
		}

		#endregion

		#region Windows Form Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HeaderFooterDialog));
			this._overallSettingsGroupBox = new System.Windows.Forms.GroupBox();
			this._columnsUpDown = new System.Windows.Forms.NumericUpDown();
			this._columnsLabel = new System.Windows.Forms.Label();
			this._rowsUpDown = new System.Windows.Forms.NumericUpDown();
			this._rowsLabel = new System.Windows.Forms.Label();
			this._formatGroupBox = new System.Windows.Forms.GroupBox();
			this._absoluteWidthUpDown = new System.Windows.Forms.NumericUpDown();
			this._heightUpDown = new System.Windows.Forms.NumericUpDown();
			this._relativeWidthUpDown = new System.Windows.Forms.NumericUpDown();
			this._heightUnitLabel = new System.Windows.Forms.Label();
			this._heightLabel = new System.Windows.Forms.Label();
			this._bottomEdgeUnitLabel = new System.Windows.Forms.Label();
			this._rightEdgeUnitLabel = new System.Windows.Forms.Label();
			this._topEdgeUnitLabel = new System.Windows.Forms.Label();
			this._leftEdgeUnitLabel = new System.Windows.Forms.Label();
			this._bottomEdgeUpDown = new System.Windows.Forms.NumericUpDown();
			this._rightEdgeUpDown = new System.Windows.Forms.NumericUpDown();
			this._topEdgeUpDown = new System.Windows.Forms.NumericUpDown();
			this._leftEdgeUpDown = new System.Windows.Forms.NumericUpDown();
			this._fillColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._bottomEdgeColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._rightEdgeColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._topEdgeColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._leftEdgeColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._fontButton = new System.Windows.Forms.Button();
			this._fontTextBox = new System.Windows.Forms.TextBox();
			this._widthComboBox = new System.Windows.Forms.ComboBox();
			this._widthCheckBox = new System.Windows.Forms.CheckBox();
			this._fillCheckBox = new System.Windows.Forms.CheckBox();
			this._bottomEdgeCheckBox = new System.Windows.Forms.CheckBox();
			this._rightEdgeCheckBox = new System.Windows.Forms.CheckBox();
			this._topEdgeCheckBox = new System.Windows.Forms.CheckBox();
			this._fontLabel = new System.Windows.Forms.Label();
			this._leftEdgeCheckBox = new System.Windows.Forms.CheckBox();
			this._lineWrapCheckBox = new System.Windows.Forms.CheckBox();
			this._columnSpanningUpDown = new System.Windows.Forms.NumericUpDown();
			this._columnSpanningLabel = new System.Windows.Forms.Label();
			this._rowSpanningUpDown = new System.Windows.Forms.NumericUpDown();
			this._rowSpanningLabel = new System.Windows.Forms.Label();
			this._orientationUnitLabel = new System.Windows.Forms.Label();
			this._orientationUpDown = new System.Windows.Forms.NumericUpDown();
			this._orientationLabel = new System.Windows.Forms.Label();
			this._verticalAlignmentComboBox = new System.Windows.Forms.ComboBox();
			this._verticalAlignmentLabel = new System.Windows.Forms.Label();
			this._horizontalAlignmentComboBox = new System.Windows.Forms.ComboBox();
			this._horizontalAlignmentLabel = new System.Windows.Forms.Label();
			this._contentGroupBox = new System.Windows.Forms.GroupBox();
			this._placeholderButton = new System.Windows.Forms.Button();
			this._pictureButton = new System.Windows.Forms.Button();
			this._pictureBox = new System.Windows.Forms.PictureBox();
			this._pictureRadioButton = new System.Windows.Forms.RadioButton();
			this._contentTextBox = new System.Windows.Forms.TextBox();
			this._textRadioButton = new System.Windows.Forms.RadioButton();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._previewControl = new PELTELOR.ElreVia.PrintEngine.HeaderFooterPreviewControl();
			this._fontDialog = new System.Windows.Forms.FontDialog();
			this._placeholderMenu = new System.Windows.Forms.ContextMenu();
			this._pageMenuItem = new System.Windows.Forms.MenuItem();
			this._pagesMenuItem = new System.Windows.Forms.MenuItem();
			this._dateMenuItem = new System.Windows.Forms.MenuItem();
			this._timeMenuItem = new System.Windows.Forms.MenuItem();
			this._pathMenuItem = new System.Windows.Forms.MenuItem();
			this._fileMenuItem = new System.Windows.Forms.MenuItem();
			this._chapterMenuItem = new System.Windows.Forms.MenuItem();
			this._separator1 = new System.Windows.Forms.MenuItem();
			this._sizeMenuItem = new System.Windows.Forms.MenuItem();
			this._msdosNameMenuItem = new System.Windows.Forms.MenuItem();
			this._createdMenuItem = new System.Windows.Forms.MenuItem();
			this._changedMenuItem = new System.Windows.Forms.MenuItem();
			this._lastAccessMenuItem = new System.Windows.Forms.MenuItem();
			this._attributesMenuItem = new System.Windows.Forms.MenuItem();
			this._profileMenuItem = new System.Windows.Forms.MenuItem();
			this._separator2 = new System.Windows.Forms.MenuItem();
			this._companyMenuItem = new System.Windows.Forms.MenuItem();
			this._titleMenuItem = new System.Windows.Forms.MenuItem();
			this._versionMenuItem = new System.Windows.Forms.MenuItem();
			this._defaultNamespaceMenuItem = new System.Windows.Forms.MenuItem();
			this._authorMenuItem = new System.Windows.Forms.MenuItem();
			this._descriptionMenuItem = new System.Windows.Forms.MenuItem();
			this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this._overallSettingsGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._columnsUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._rowsUpDown)).BeginInit();
			this._formatGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._absoluteWidthUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._heightUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._relativeWidthUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._bottomEdgeUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._rightEdgeUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._topEdgeUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._leftEdgeUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._columnSpanningUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._rowSpanningUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._orientationUpDown)).BeginInit();
			this._contentGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// _overallSettingsGroupBox
			// 
			this._overallSettingsGroupBox.AccessibleDescription = null;
			this._overallSettingsGroupBox.AccessibleName = null;
			resources.ApplyResources(this._overallSettingsGroupBox, "_overallSettingsGroupBox");
			this._overallSettingsGroupBox.BackgroundImage = null;
			this._overallSettingsGroupBox.Controls.Add(this._columnsUpDown);
			this._overallSettingsGroupBox.Controls.Add(this._columnsLabel);
			this._overallSettingsGroupBox.Controls.Add(this._rowsUpDown);
			this._overallSettingsGroupBox.Controls.Add(this._rowsLabel);
			this._overallSettingsGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this._overallSettingsGroupBox.Font = null;
			this._overallSettingsGroupBox.Name = "_overallSettingsGroupBox";
			this._overallSettingsGroupBox.TabStop = false;
			// 
			// _columnsUpDown
			// 
			this._columnsUpDown.AccessibleDescription = null;
			this._columnsUpDown.AccessibleName = null;
			resources.ApplyResources(this._columnsUpDown, "_columnsUpDown");
			this._columnsUpDown.Font = null;
			this._columnsUpDown.Maximum = new decimal(new int[] {
			16,
			0,
			0,
			0});
			this._columnsUpDown.Name = "_columnsUpDown";
			this._columnsUpDown.ValueChanged += new System.EventHandler(this._columnsUpDown_ValueChanged);
			// 
			// _columnsLabel
			// 
			this._columnsLabel.AccessibleDescription = null;
			this._columnsLabel.AccessibleName = null;
			resources.ApplyResources(this._columnsLabel, "_columnsLabel");
			this._columnsLabel.Font = null;
			this._columnsLabel.Name = "_columnsLabel";
			// 
			// _rowsUpDown
			// 
			this._rowsUpDown.AccessibleDescription = null;
			this._rowsUpDown.AccessibleName = null;
			resources.ApplyResources(this._rowsUpDown, "_rowsUpDown");
			this._rowsUpDown.Font = null;
			this._rowsUpDown.Maximum = new decimal(new int[] {
			16,
			0,
			0,
			0});
			this._rowsUpDown.Name = "_rowsUpDown";
			this._rowsUpDown.ValueChanged += new System.EventHandler(this._rowsUpDown_ValueChanged);
			// 
			// _rowsLabel
			// 
			this._rowsLabel.AccessibleDescription = null;
			this._rowsLabel.AccessibleName = null;
			resources.ApplyResources(this._rowsLabel, "_rowsLabel");
			this._rowsLabel.Font = null;
			this._rowsLabel.Name = "_rowsLabel";
			// 
			// _formatGroupBox
			// 
			this._formatGroupBox.AccessibleDescription = null;
			this._formatGroupBox.AccessibleName = null;
			resources.ApplyResources(this._formatGroupBox, "_formatGroupBox");
			this._formatGroupBox.BackgroundImage = null;
			this._formatGroupBox.Controls.Add(this._absoluteWidthUpDown);
			this._formatGroupBox.Controls.Add(this._heightUpDown);
			this._formatGroupBox.Controls.Add(this._relativeWidthUpDown);
			this._formatGroupBox.Controls.Add(this._heightUnitLabel);
			this._formatGroupBox.Controls.Add(this._heightLabel);
			this._formatGroupBox.Controls.Add(this._bottomEdgeUnitLabel);
			this._formatGroupBox.Controls.Add(this._rightEdgeUnitLabel);
			this._formatGroupBox.Controls.Add(this._topEdgeUnitLabel);
			this._formatGroupBox.Controls.Add(this._leftEdgeUnitLabel);
			this._formatGroupBox.Controls.Add(this._bottomEdgeUpDown);
			this._formatGroupBox.Controls.Add(this._rightEdgeUpDown);
			this._formatGroupBox.Controls.Add(this._topEdgeUpDown);
			this._formatGroupBox.Controls.Add(this._leftEdgeUpDown);
			this._formatGroupBox.Controls.Add(this._fillColorPicker);
			this._formatGroupBox.Controls.Add(this._bottomEdgeColorPicker);
			this._formatGroupBox.Controls.Add(this._rightEdgeColorPicker);
			this._formatGroupBox.Controls.Add(this._topEdgeColorPicker);
			this._formatGroupBox.Controls.Add(this._leftEdgeColorPicker);
			this._formatGroupBox.Controls.Add(this._fontButton);
			this._formatGroupBox.Controls.Add(this._fontTextBox);
			this._formatGroupBox.Controls.Add(this._widthComboBox);
			this._formatGroupBox.Controls.Add(this._widthCheckBox);
			this._formatGroupBox.Controls.Add(this._fillCheckBox);
			this._formatGroupBox.Controls.Add(this._bottomEdgeCheckBox);
			this._formatGroupBox.Controls.Add(this._rightEdgeCheckBox);
			this._formatGroupBox.Controls.Add(this._topEdgeCheckBox);
			this._formatGroupBox.Controls.Add(this._fontLabel);
			this._formatGroupBox.Controls.Add(this._leftEdgeCheckBox);
			this._formatGroupBox.Controls.Add(this._lineWrapCheckBox);
			this._formatGroupBox.Controls.Add(this._columnSpanningUpDown);
			this._formatGroupBox.Controls.Add(this._columnSpanningLabel);
			this._formatGroupBox.Controls.Add(this._rowSpanningUpDown);
			this._formatGroupBox.Controls.Add(this._rowSpanningLabel);
			this._formatGroupBox.Controls.Add(this._orientationUnitLabel);
			this._formatGroupBox.Controls.Add(this._orientationUpDown);
			this._formatGroupBox.Controls.Add(this._orientationLabel);
			this._formatGroupBox.Controls.Add(this._verticalAlignmentComboBox);
			this._formatGroupBox.Controls.Add(this._verticalAlignmentLabel);
			this._formatGroupBox.Controls.Add(this._horizontalAlignmentComboBox);
			this._formatGroupBox.Controls.Add(this._horizontalAlignmentLabel);
			this._formatGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this._formatGroupBox.Font = null;
			this._formatGroupBox.Name = "_formatGroupBox";
			this._formatGroupBox.TabStop = false;
			// 
			// _absoluteWidthUpDown
			// 
			this._absoluteWidthUpDown.AccessibleDescription = null;
			this._absoluteWidthUpDown.AccessibleName = null;
			resources.ApplyResources(this._absoluteWidthUpDown, "_absoluteWidthUpDown");
			this._absoluteWidthUpDown.DecimalPlaces = 1;
			this._absoluteWidthUpDown.Font = null;
			this._absoluteWidthUpDown.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this._absoluteWidthUpDown.Maximum = new decimal(new int[] {
			16,
			0,
			0,
			0});
			this._absoluteWidthUpDown.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this._absoluteWidthUpDown.Name = "_absoluteWidthUpDown";
			this._absoluteWidthUpDown.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this._absoluteWidthUpDown.ValueChanged += new System.EventHandler(this._absoluteWidthUpDown_ValueChanged);
			// 
			// _heightUpDown
			// 
			this._heightUpDown.AccessibleDescription = null;
			this._heightUpDown.AccessibleName = null;
			resources.ApplyResources(this._heightUpDown, "_heightUpDown");
			this._heightUpDown.DecimalPlaces = 1;
			this._heightUpDown.Font = null;
			this._heightUpDown.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this._heightUpDown.Maximum = new decimal(new int[] {
			16,
			0,
			0,
			0});
			this._heightUpDown.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this._heightUpDown.Name = "_heightUpDown";
			this._heightUpDown.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this._heightUpDown.ValueChanged += new System.EventHandler(this._heightUpDown_ValueChanged);
			// 
			// _relativeWidthUpDown
			// 
			this._relativeWidthUpDown.AccessibleDescription = null;
			this._relativeWidthUpDown.AccessibleName = null;
			resources.ApplyResources(this._relativeWidthUpDown, "_relativeWidthUpDown");
			this._relativeWidthUpDown.Font = null;
			this._relativeWidthUpDown.Maximum = new decimal(new int[] {
			99,
			0,
			0,
			0});
			this._relativeWidthUpDown.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this._relativeWidthUpDown.Name = "_relativeWidthUpDown";
			this._relativeWidthUpDown.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this._relativeWidthUpDown.ValueChanged += new System.EventHandler(this._relativeWidthUpDown_ValueChanged);
			// 
			// _heightUnitLabel
			// 
			this._heightUnitLabel.AccessibleDescription = null;
			this._heightUnitLabel.AccessibleName = null;
			resources.ApplyResources(this._heightUnitLabel, "_heightUnitLabel");
			this._heightUnitLabel.Font = null;
			this._heightUnitLabel.Name = "_heightUnitLabel";
			// 
			// _heightLabel
			// 
			this._heightLabel.AccessibleDescription = null;
			this._heightLabel.AccessibleName = null;
			resources.ApplyResources(this._heightLabel, "_heightLabel");
			this._heightLabel.Font = null;
			this._heightLabel.Name = "_heightLabel";
			// 
			// _bottomEdgeUnitLabel
			// 
			this._bottomEdgeUnitLabel.AccessibleDescription = null;
			this._bottomEdgeUnitLabel.AccessibleName = null;
			resources.ApplyResources(this._bottomEdgeUnitLabel, "_bottomEdgeUnitLabel");
			this._bottomEdgeUnitLabel.Font = null;
			this._bottomEdgeUnitLabel.Name = "_bottomEdgeUnitLabel";
			// 
			// _rightEdgeUnitLabel
			// 
			this._rightEdgeUnitLabel.AccessibleDescription = null;
			this._rightEdgeUnitLabel.AccessibleName = null;
			resources.ApplyResources(this._rightEdgeUnitLabel, "_rightEdgeUnitLabel");
			this._rightEdgeUnitLabel.Font = null;
			this._rightEdgeUnitLabel.Name = "_rightEdgeUnitLabel";
			// 
			// _topEdgeUnitLabel
			// 
			this._topEdgeUnitLabel.AccessibleDescription = null;
			this._topEdgeUnitLabel.AccessibleName = null;
			resources.ApplyResources(this._topEdgeUnitLabel, "_topEdgeUnitLabel");
			this._topEdgeUnitLabel.Font = null;
			this._topEdgeUnitLabel.Name = "_topEdgeUnitLabel";
			// 
			// _leftEdgeUnitLabel
			// 
			this._leftEdgeUnitLabel.AccessibleDescription = null;
			this._leftEdgeUnitLabel.AccessibleName = null;
			resources.ApplyResources(this._leftEdgeUnitLabel, "_leftEdgeUnitLabel");
			this._leftEdgeUnitLabel.Font = null;
			this._leftEdgeUnitLabel.Name = "_leftEdgeUnitLabel";
			// 
			// _bottomEdgeUpDown
			// 
			this._bottomEdgeUpDown.AccessibleDescription = null;
			this._bottomEdgeUpDown.AccessibleName = null;
			resources.ApplyResources(this._bottomEdgeUpDown, "_bottomEdgeUpDown");
			this._bottomEdgeUpDown.DecimalPlaces = 2;
			this._bottomEdgeUpDown.Font = null;
			this._bottomEdgeUpDown.Increment = new decimal(new int[] {
			25,
			0,
			0,
			131072});
			this._bottomEdgeUpDown.Maximum = new decimal(new int[] {
			6,
			0,
			0,
			0});
			this._bottomEdgeUpDown.Minimum = new decimal(new int[] {
			25,
			0,
			0,
			131072});
			this._bottomEdgeUpDown.Name = "_bottomEdgeUpDown";
			this._bottomEdgeUpDown.Value = new decimal(new int[] {
			25,
			0,
			0,
			131072});
			this._bottomEdgeUpDown.ValueChanged += new System.EventHandler(this._bottomEdgeUpDown_ValueChanged);
			// 
			// _rightEdgeUpDown
			// 
			this._rightEdgeUpDown.AccessibleDescription = null;
			this._rightEdgeUpDown.AccessibleName = null;
			resources.ApplyResources(this._rightEdgeUpDown, "_rightEdgeUpDown");
			this._rightEdgeUpDown.DecimalPlaces = 2;
			this._rightEdgeUpDown.Font = null;
			this._rightEdgeUpDown.Increment = new decimal(new int[] {
			25,
			0,
			0,
			131072});
			this._rightEdgeUpDown.Maximum = new decimal(new int[] {
			6,
			0,
			0,
			0});
			this._rightEdgeUpDown.Minimum = new decimal(new int[] {
			25,
			0,
			0,
			131072});
			this._rightEdgeUpDown.Name = "_rightEdgeUpDown";
			this._rightEdgeUpDown.Value = new decimal(new int[] {
			25,
			0,
			0,
			131072});
			this._rightEdgeUpDown.ValueChanged += new System.EventHandler(this._rightEdgeUpDown_ValueChanged);
			// 
			// _topEdgeUpDown
			// 
			this._topEdgeUpDown.AccessibleDescription = null;
			this._topEdgeUpDown.AccessibleName = null;
			resources.ApplyResources(this._topEdgeUpDown, "_topEdgeUpDown");
			this._topEdgeUpDown.DecimalPlaces = 2;
			this._topEdgeUpDown.Font = null;
			this._topEdgeUpDown.Increment = new decimal(new int[] {
			25,
			0,
			0,
			131072});
			this._topEdgeUpDown.Maximum = new decimal(new int[] {
			6,
			0,
			0,
			0});
			this._topEdgeUpDown.Minimum = new decimal(new int[] {
			25,
			0,
			0,
			131072});
			this._topEdgeUpDown.Name = "_topEdgeUpDown";
			this._topEdgeUpDown.Value = new decimal(new int[] {
			25,
			0,
			0,
			131072});
			this._topEdgeUpDown.ValueChanged += new System.EventHandler(this._topEdgeUpDown_ValueChanged);
			// 
			// _leftEdgeUpDown
			// 
			this._leftEdgeUpDown.AccessibleDescription = null;
			this._leftEdgeUpDown.AccessibleName = null;
			resources.ApplyResources(this._leftEdgeUpDown, "_leftEdgeUpDown");
			this._leftEdgeUpDown.DecimalPlaces = 2;
			this._leftEdgeUpDown.Font = null;
			this._leftEdgeUpDown.Increment = new decimal(new int[] {
			25,
			0,
			0,
			131072});
			this._leftEdgeUpDown.Maximum = new decimal(new int[] {
			6,
			0,
			0,
			0});
			this._leftEdgeUpDown.Minimum = new decimal(new int[] {
			25,
			0,
			0,
			131072});
			this._leftEdgeUpDown.Name = "_leftEdgeUpDown";
			this._leftEdgeUpDown.Value = new decimal(new int[] {
			25,
			0,
			0,
			131072});
			this._leftEdgeUpDown.ValueChanged += new System.EventHandler(this._leftEdgeUpDown_ValueChanged);
			// 
			// _fillColorPicker
			// 
			this._fillColorPicker.AccessibleDescription = null;
			this._fillColorPicker.AccessibleName = null;
			resources.ApplyResources(this._fillColorPicker, "_fillColorPicker");
			this._fillColorPicker.BackgroundImage = null;
			this._fillColorPicker.Color = System.Drawing.Color.Black;
			this._fillColorPicker.Font = null;
			this._fillColorPicker.Name = "_fillColorPicker";
			this._fillColorPicker.SelectedColorChanged += new System.EventHandler(this._fillColorPicker_SelectedColorChanged);
			// 
			// _bottomEdgeColorPicker
			// 
			this._bottomEdgeColorPicker.AccessibleDescription = null;
			this._bottomEdgeColorPicker.AccessibleName = null;
			resources.ApplyResources(this._bottomEdgeColorPicker, "_bottomEdgeColorPicker");
			this._bottomEdgeColorPicker.BackgroundImage = null;
			this._bottomEdgeColorPicker.Color = System.Drawing.Color.Black;
			this._bottomEdgeColorPicker.Font = null;
			this._bottomEdgeColorPicker.Name = "_bottomEdgeColorPicker";
			this._bottomEdgeColorPicker.SelectedColorChanged += new System.EventHandler(this._bottomEdgeColorPicker_SelectedColorChanged);
			// 
			// _rightEdgeColorPicker
			// 
			this._rightEdgeColorPicker.AccessibleDescription = null;
			this._rightEdgeColorPicker.AccessibleName = null;
			resources.ApplyResources(this._rightEdgeColorPicker, "_rightEdgeColorPicker");
			this._rightEdgeColorPicker.BackgroundImage = null;
			this._rightEdgeColorPicker.Color = System.Drawing.Color.Black;
			this._rightEdgeColorPicker.Font = null;
			this._rightEdgeColorPicker.Name = "_rightEdgeColorPicker";
			this._rightEdgeColorPicker.SelectedColorChanged += new System.EventHandler(this._rightEdgeColorPicker_SelectedColorChanged);
			// 
			// _topEdgeColorPicker
			// 
			this._topEdgeColorPicker.AccessibleDescription = null;
			this._topEdgeColorPicker.AccessibleName = null;
			resources.ApplyResources(this._topEdgeColorPicker, "_topEdgeColorPicker");
			this._topEdgeColorPicker.BackgroundImage = null;
			this._topEdgeColorPicker.Color = System.Drawing.Color.Black;
			this._topEdgeColorPicker.Font = null;
			this._topEdgeColorPicker.Name = "_topEdgeColorPicker";
			this._topEdgeColorPicker.SelectedColorChanged += new System.EventHandler(this._topEdgeColorPicker_SelectedColorChanged);
			// 
			// _leftEdgeColorPicker
			// 
			this._leftEdgeColorPicker.AccessibleDescription = null;
			this._leftEdgeColorPicker.AccessibleName = null;
			resources.ApplyResources(this._leftEdgeColorPicker, "_leftEdgeColorPicker");
			this._leftEdgeColorPicker.BackgroundImage = null;
			this._leftEdgeColorPicker.Color = System.Drawing.Color.Black;
			this._leftEdgeColorPicker.Font = null;
			this._leftEdgeColorPicker.Name = "_leftEdgeColorPicker";
			this._leftEdgeColorPicker.SelectedColorChanged += new System.EventHandler(this._leftEdgeColorPicker_SelectedColorChanged);
			// 
			// _fontButton
			// 
			this._fontButton.AccessibleDescription = null;
			this._fontButton.AccessibleName = null;
			resources.ApplyResources(this._fontButton, "_fontButton");
			this._fontButton.BackgroundImage = null;
			this._fontButton.Font = null;
			this._fontButton.Name = "_fontButton";
			this._fontButton.Click += new System.EventHandler(this._fontButton_Click);
			// 
			// _fontTextBox
			// 
			this._fontTextBox.AccessibleDescription = null;
			this._fontTextBox.AccessibleName = null;
			resources.ApplyResources(this._fontTextBox, "_fontTextBox");
			this._fontTextBox.BackgroundImage = null;
			this._fontTextBox.Font = null;
			this._fontTextBox.Name = "_fontTextBox";
			this._fontTextBox.TextChanged += new System.EventHandler(this._fontTextBox_TextChanged);
			// 
			// _widthComboBox
			// 
			this._widthComboBox.AccessibleDescription = null;
			this._widthComboBox.AccessibleName = null;
			resources.ApplyResources(this._widthComboBox, "_widthComboBox");
			this._widthComboBox.BackgroundImage = null;
			this._widthComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._widthComboBox.Font = null;
			this._widthComboBox.Items.AddRange(new object[] {
			resources.GetString("_widthComboBox.Items"),
			resources.GetString("_widthComboBox.Items1")});
			this._widthComboBox.Name = "_widthComboBox";
			this._widthComboBox.SelectedIndexChanged += new System.EventHandler(this._widthComboBox_SelectedIndexChanged);
			// 
			// _widthCheckBox
			// 
			this._widthCheckBox.AccessibleDescription = null;
			this._widthCheckBox.AccessibleName = null;
			resources.ApplyResources(this._widthCheckBox, "_widthCheckBox");
			this._widthCheckBox.BackgroundImage = null;
			this._widthCheckBox.Font = null;
			this._widthCheckBox.Name = "_widthCheckBox";
			this._widthCheckBox.CheckedChanged += new System.EventHandler(this._widthCheckBox_CheckedChanged);
			// 
			// _fillCheckBox
			// 
			this._fillCheckBox.AccessibleDescription = null;
			this._fillCheckBox.AccessibleName = null;
			resources.ApplyResources(this._fillCheckBox, "_fillCheckBox");
			this._fillCheckBox.BackgroundImage = null;
			this._fillCheckBox.Font = null;
			this._fillCheckBox.Name = "_fillCheckBox";
			this._fillCheckBox.CheckedChanged += new System.EventHandler(this._fillCheckBox_CheckedChanged);
			// 
			// _bottomEdgeCheckBox
			// 
			this._bottomEdgeCheckBox.AccessibleDescription = null;
			this._bottomEdgeCheckBox.AccessibleName = null;
			resources.ApplyResources(this._bottomEdgeCheckBox, "_bottomEdgeCheckBox");
			this._bottomEdgeCheckBox.BackgroundImage = null;
			this._bottomEdgeCheckBox.Font = null;
			this._bottomEdgeCheckBox.Name = "_bottomEdgeCheckBox";
			this._bottomEdgeCheckBox.CheckedChanged += new System.EventHandler(this._bottomEdgeCheckBox_CheckedChanged);
			// 
			// _rightEdgeCheckBox
			// 
			this._rightEdgeCheckBox.AccessibleDescription = null;
			this._rightEdgeCheckBox.AccessibleName = null;
			resources.ApplyResources(this._rightEdgeCheckBox, "_rightEdgeCheckBox");
			this._rightEdgeCheckBox.BackgroundImage = null;
			this._rightEdgeCheckBox.Font = null;
			this._rightEdgeCheckBox.Name = "_rightEdgeCheckBox";
			this._rightEdgeCheckBox.CheckedChanged += new System.EventHandler(this._rightEdgeCheckBox_CheckedChanged);
			// 
			// _topEdgeCheckBox
			// 
			this._topEdgeCheckBox.AccessibleDescription = null;
			this._topEdgeCheckBox.AccessibleName = null;
			resources.ApplyResources(this._topEdgeCheckBox, "_topEdgeCheckBox");
			this._topEdgeCheckBox.BackgroundImage = null;
			this._topEdgeCheckBox.Font = null;
			this._topEdgeCheckBox.Name = "_topEdgeCheckBox";
			this._topEdgeCheckBox.CheckedChanged += new System.EventHandler(this._topEdgeCheckBox_CheckedChanged);
			// 
			// _fontLabel
			// 
			this._fontLabel.AccessibleDescription = null;
			this._fontLabel.AccessibleName = null;
			resources.ApplyResources(this._fontLabel, "_fontLabel");
			this._fontLabel.Font = null;
			this._fontLabel.Name = "_fontLabel";
			// 
			// _leftEdgeCheckBox
			// 
			this._leftEdgeCheckBox.AccessibleDescription = null;
			this._leftEdgeCheckBox.AccessibleName = null;
			resources.ApplyResources(this._leftEdgeCheckBox, "_leftEdgeCheckBox");
			this._leftEdgeCheckBox.BackgroundImage = null;
			this._leftEdgeCheckBox.Font = null;
			this._leftEdgeCheckBox.Name = "_leftEdgeCheckBox";
			this._leftEdgeCheckBox.CheckedChanged += new System.EventHandler(this._leftEdgeCheckBox_CheckedChanged);
			// 
			// _lineWrapCheckBox
			// 
			this._lineWrapCheckBox.AccessibleDescription = null;
			this._lineWrapCheckBox.AccessibleName = null;
			resources.ApplyResources(this._lineWrapCheckBox, "_lineWrapCheckBox");
			this._lineWrapCheckBox.BackgroundImage = null;
			this._lineWrapCheckBox.Font = null;
			this._lineWrapCheckBox.Name = "_lineWrapCheckBox";
			this._lineWrapCheckBox.CheckedChanged += new System.EventHandler(this._lineWrapCheckBox_CheckedChanged);
			// 
			// _columnSpanningUpDown
			// 
			this._columnSpanningUpDown.AccessibleDescription = null;
			this._columnSpanningUpDown.AccessibleName = null;
			resources.ApplyResources(this._columnSpanningUpDown, "_columnSpanningUpDown");
			this._columnSpanningUpDown.Font = null;
			this._columnSpanningUpDown.Maximum = new decimal(new int[] {
			16,
			0,
			0,
			0});
			this._columnSpanningUpDown.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this._columnSpanningUpDown.Name = "_columnSpanningUpDown";
			this._columnSpanningUpDown.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this._columnSpanningUpDown.ValueChanged += new System.EventHandler(this._columnSpanningUpDown_ValueChanged);
			// 
			// _columnSpanningLabel
			// 
			this._columnSpanningLabel.AccessibleDescription = null;
			this._columnSpanningLabel.AccessibleName = null;
			resources.ApplyResources(this._columnSpanningLabel, "_columnSpanningLabel");
			this._columnSpanningLabel.Font = null;
			this._columnSpanningLabel.Name = "_columnSpanningLabel";
			// 
			// _rowSpanningUpDown
			// 
			this._rowSpanningUpDown.AccessibleDescription = null;
			this._rowSpanningUpDown.AccessibleName = null;
			resources.ApplyResources(this._rowSpanningUpDown, "_rowSpanningUpDown");
			this._rowSpanningUpDown.Font = null;
			this._rowSpanningUpDown.Maximum = new decimal(new int[] {
			16,
			0,
			0,
			0});
			this._rowSpanningUpDown.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this._rowSpanningUpDown.Name = "_rowSpanningUpDown";
			this._rowSpanningUpDown.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this._rowSpanningUpDown.ValueChanged += new System.EventHandler(this._rowSpanningUpDown_ValueChanged);
			// 
			// _rowSpanningLabel
			// 
			this._rowSpanningLabel.AccessibleDescription = null;
			this._rowSpanningLabel.AccessibleName = null;
			resources.ApplyResources(this._rowSpanningLabel, "_rowSpanningLabel");
			this._rowSpanningLabel.Font = null;
			this._rowSpanningLabel.Name = "_rowSpanningLabel";
			// 
			// _orientationUnitLabel
			// 
			this._orientationUnitLabel.AccessibleDescription = null;
			this._orientationUnitLabel.AccessibleName = null;
			resources.ApplyResources(this._orientationUnitLabel, "_orientationUnitLabel");
			this._orientationUnitLabel.Font = null;
			this._orientationUnitLabel.Name = "_orientationUnitLabel";
			// 
			// _orientationUpDown
			// 
			this._orientationUpDown.AccessibleDescription = null;
			this._orientationUpDown.AccessibleName = null;
			resources.ApplyResources(this._orientationUpDown, "_orientationUpDown");
			this._orientationUpDown.Font = null;
			this._orientationUpDown.Maximum = new decimal(new int[] {
			359,
			0,
			0,
			0});
			this._orientationUpDown.Name = "_orientationUpDown";
			this._orientationUpDown.ValueChanged += new System.EventHandler(this._orientationUpDown_ValueChanged);
			// 
			// _orientationLabel
			// 
			this._orientationLabel.AccessibleDescription = null;
			this._orientationLabel.AccessibleName = null;
			resources.ApplyResources(this._orientationLabel, "_orientationLabel");
			this._orientationLabel.Font = null;
			this._orientationLabel.Name = "_orientationLabel";
			// 
			// _verticalAlignmentComboBox
			// 
			this._verticalAlignmentComboBox.AccessibleDescription = null;
			this._verticalAlignmentComboBox.AccessibleName = null;
			resources.ApplyResources(this._verticalAlignmentComboBox, "_verticalAlignmentComboBox");
			this._verticalAlignmentComboBox.BackgroundImage = null;
			this._verticalAlignmentComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._verticalAlignmentComboBox.Font = null;
			this._verticalAlignmentComboBox.Items.AddRange(new object[] {
			resources.GetString("_verticalAlignmentComboBox.Items"),
			resources.GetString("_verticalAlignmentComboBox.Items1"),
			resources.GetString("_verticalAlignmentComboBox.Items2")});
			this._verticalAlignmentComboBox.Name = "_verticalAlignmentComboBox";
			this._verticalAlignmentComboBox.SelectedIndexChanged += new System.EventHandler(this._verticalAlignmentComboBox_SelectedIndexChanged);
			// 
			// _verticalAlignmentLabel
			// 
			this._verticalAlignmentLabel.AccessibleDescription = null;
			this._verticalAlignmentLabel.AccessibleName = null;
			resources.ApplyResources(this._verticalAlignmentLabel, "_verticalAlignmentLabel");
			this._verticalAlignmentLabel.Font = null;
			this._verticalAlignmentLabel.Name = "_verticalAlignmentLabel";
			// 
			// _horizontalAlignmentComboBox
			// 
			this._horizontalAlignmentComboBox.AccessibleDescription = null;
			this._horizontalAlignmentComboBox.AccessibleName = null;
			resources.ApplyResources(this._horizontalAlignmentComboBox, "_horizontalAlignmentComboBox");
			this._horizontalAlignmentComboBox.BackgroundImage = null;
			this._horizontalAlignmentComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._horizontalAlignmentComboBox.Font = null;
			this._horizontalAlignmentComboBox.Items.AddRange(new object[] {
			resources.GetString("_horizontalAlignmentComboBox.Items"),
			resources.GetString("_horizontalAlignmentComboBox.Items1"),
			resources.GetString("_horizontalAlignmentComboBox.Items2")});
			this._horizontalAlignmentComboBox.Name = "_horizontalAlignmentComboBox";
			this._horizontalAlignmentComboBox.SelectedIndexChanged += new System.EventHandler(this._horizontalAlignmentComboBox_SelectedIndexChanged);
			// 
			// _horizontalAlignmentLabel
			// 
			this._horizontalAlignmentLabel.AccessibleDescription = null;
			this._horizontalAlignmentLabel.AccessibleName = null;
			resources.ApplyResources(this._horizontalAlignmentLabel, "_horizontalAlignmentLabel");
			this._horizontalAlignmentLabel.Font = null;
			this._horizontalAlignmentLabel.Name = "_horizontalAlignmentLabel";
			// 
			// _contentGroupBox
			// 
			this._contentGroupBox.AccessibleDescription = null;
			this._contentGroupBox.AccessibleName = null;
			resources.ApplyResources(this._contentGroupBox, "_contentGroupBox");
			this._contentGroupBox.BackgroundImage = null;
			this._contentGroupBox.Controls.Add(this._placeholderButton);
			this._contentGroupBox.Controls.Add(this._pictureButton);
			this._contentGroupBox.Controls.Add(this._pictureBox);
			this._contentGroupBox.Controls.Add(this._pictureRadioButton);
			this._contentGroupBox.Controls.Add(this._contentTextBox);
			this._contentGroupBox.Controls.Add(this._textRadioButton);
			this._contentGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this._contentGroupBox.Font = null;
			this._contentGroupBox.Name = "_contentGroupBox";
			this._contentGroupBox.TabStop = false;
			// 
			// _placeholderButton
			// 
			this._placeholderButton.AccessibleDescription = null;
			this._placeholderButton.AccessibleName = null;
			resources.ApplyResources(this._placeholderButton, "_placeholderButton");
			this._placeholderButton.BackgroundImage = null;
			this._placeholderButton.Font = null;
			this._placeholderButton.Name = "_placeholderButton";
			this._placeholderButton.Click += new System.EventHandler(this._placeholderButton_Click);
			// 
			// _pictureButton
			// 
			this._pictureButton.AccessibleDescription = null;
			this._pictureButton.AccessibleName = null;
			resources.ApplyResources(this._pictureButton, "_pictureButton");
			this._pictureButton.BackgroundImage = null;
			this._pictureButton.Font = null;
			this._pictureButton.Name = "_pictureButton";
			this._pictureButton.Click += new System.EventHandler(this._pictureButton_Click);
			// 
			// _pictureBox
			// 
			this._pictureBox.AccessibleDescription = null;
			this._pictureBox.AccessibleName = null;
			resources.ApplyResources(this._pictureBox, "_pictureBox");
			this._pictureBox.BackgroundImage = null;
			this._pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._pictureBox.Font = null;
			this._pictureBox.ImageLocation = null;
			this._pictureBox.Name = "_pictureBox";
			this._pictureBox.TabStop = false;
			// 
			// _pictureRadioButton
			// 
			this._pictureRadioButton.AccessibleDescription = null;
			this._pictureRadioButton.AccessibleName = null;
			resources.ApplyResources(this._pictureRadioButton, "_pictureRadioButton");
			this._pictureRadioButton.BackgroundImage = null;
			this._pictureRadioButton.Font = null;
			this._pictureRadioButton.Name = "_pictureRadioButton";
			this._pictureRadioButton.CheckedChanged += new System.EventHandler(this._pictureRadioButton_CheckedChanged);
			// 
			// _contentTextBox
			// 
			this._contentTextBox.AcceptsReturn = true;
			this._contentTextBox.AcceptsTab = true;
			this._contentTextBox.AccessibleDescription = null;
			this._contentTextBox.AccessibleName = null;
			resources.ApplyResources(this._contentTextBox, "_contentTextBox");
			this._contentTextBox.BackgroundImage = null;
			this._contentTextBox.Font = null;
			this._contentTextBox.Name = "_contentTextBox";
			this._contentTextBox.TextChanged += new System.EventHandler(this._contentTextBox_TextChanged);
			// 
			// _textRadioButton
			// 
			this._textRadioButton.AccessibleDescription = null;
			this._textRadioButton.AccessibleName = null;
			resources.ApplyResources(this._textRadioButton, "_textRadioButton");
			this._textRadioButton.BackgroundImage = null;
			this._textRadioButton.Font = null;
			this._textRadioButton.Name = "_textRadioButton";
			this._textRadioButton.CheckedChanged += new System.EventHandler(this._textRadioButton_CheckedChanged);
			// 
			// _okButton
			// 
			this._okButton.AccessibleDescription = null;
			this._okButton.AccessibleName = null;
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.BackgroundImage = null;
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.Font = null;
			this._okButton.Name = "_okButton";
			// 
			// _cancelButton
			// 
			this._cancelButton.AccessibleDescription = null;
			this._cancelButton.AccessibleName = null;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.BackgroundImage = null;
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Font = null;
			this._cancelButton.Name = "_cancelButton";
			// 
			// _previewControl
			// 
			this._previewControl.AccessibleDescription = null;
			this._previewControl.AccessibleName = null;
			resources.ApplyResources(this._previewControl, "_previewControl");
			this._previewControl.BackColor = System.Drawing.Color.White;
			this._previewControl.BackgroundImage = null;
			this._previewControl.Cursor = System.Windows.Forms.Cursors.Hand;
			this._previewControl.Font = null;
			this._previewControl.Name = "_previewControl";
			this._previewControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this._previewControl_MouseDown);
			// 
			// _fontDialog
			// 
			this._fontDialog.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._fontDialog.ShowColor = true;
			// 
			// _placeholderMenu
			// 
			this._placeholderMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this._pageMenuItem,
			this._pagesMenuItem,
			this._dateMenuItem,
			this._timeMenuItem,
			this._pathMenuItem,
			this._fileMenuItem,
			this._chapterMenuItem,
			this._separator1,
			this._sizeMenuItem,
			this._msdosNameMenuItem,
			this._createdMenuItem,
			this._changedMenuItem,
			this._lastAccessMenuItem,
			this._attributesMenuItem,
			this._profileMenuItem,
			this._separator2,
			this._companyMenuItem,
			this._titleMenuItem,
			this._versionMenuItem,
			this._defaultNamespaceMenuItem,
			this._authorMenuItem,
			this._descriptionMenuItem});
			resources.ApplyResources(this._placeholderMenu, "_placeholderMenu");
			// 
			// _pageMenuItem
			// 
			resources.ApplyResources(this._pageMenuItem, "_pageMenuItem");
			this._pageMenuItem.Index = 0;
			this._pageMenuItem.Click += new System.EventHandler(this._pageMenuItem_Click);
			// 
			// _pagesMenuItem
			// 
			resources.ApplyResources(this._pagesMenuItem, "_pagesMenuItem");
			this._pagesMenuItem.Index = 1;
			this._pagesMenuItem.Click += new System.EventHandler(this._pagesMenuItem_Click);
			// 
			// _dateMenuItem
			// 
			resources.ApplyResources(this._dateMenuItem, "_dateMenuItem");
			this._dateMenuItem.Index = 2;
			this._dateMenuItem.Click += new System.EventHandler(this._dateMenuItem_Click);
			// 
			// _timeMenuItem
			// 
			resources.ApplyResources(this._timeMenuItem, "_timeMenuItem");
			this._timeMenuItem.Index = 3;
			this._timeMenuItem.Click += new System.EventHandler(this._timeMenuItem_Click);
			// 
			// _pathMenuItem
			// 
			resources.ApplyResources(this._pathMenuItem, "_pathMenuItem");
			this._pathMenuItem.Index = 4;
			this._pathMenuItem.Click += new System.EventHandler(this._pathMenuItem_Click);
			// 
			// _fileMenuItem
			// 
			resources.ApplyResources(this._fileMenuItem, "_fileMenuItem");
			this._fileMenuItem.Index = 5;
			this._fileMenuItem.Click += new System.EventHandler(this._fileMenuItem_Click);
			// 
			// _chapterMenuItem
			// 
			resources.ApplyResources(this._chapterMenuItem, "_chapterMenuItem");
			this._chapterMenuItem.Index = 6;
			this._chapterMenuItem.Click += new System.EventHandler(this._chapterMenuItem_Click);
			// 
			// _separator1
			// 
			resources.ApplyResources(this._separator1, "_separator1");
			this._separator1.Index = 7;
			// 
			// _sizeMenuItem
			// 
			resources.ApplyResources(this._sizeMenuItem, "_sizeMenuItem");
			this._sizeMenuItem.Index = 8;
			this._sizeMenuItem.Click += new System.EventHandler(this._sizeMenuItem_Click);
			// 
			// _msdosNameMenuItem
			// 
			resources.ApplyResources(this._msdosNameMenuItem, "_msdosNameMenuItem");
			this._msdosNameMenuItem.Index = 9;
			this._msdosNameMenuItem.Click += new System.EventHandler(this._msdosNameMenuItem_Click);
			// 
			// _createdMenuItem
			// 
			resources.ApplyResources(this._createdMenuItem, "_createdMenuItem");
			this._createdMenuItem.Index = 10;
			this._createdMenuItem.Click += new System.EventHandler(this._createdMenuItem_Click);
			// 
			// _changedMenuItem
			// 
			resources.ApplyResources(this._changedMenuItem, "_changedMenuItem");
			this._changedMenuItem.Index = 11;
			this._changedMenuItem.Click += new System.EventHandler(this._changedMenuItem_Click);
			// 
			// _lastAccessMenuItem
			// 
			resources.ApplyResources(this._lastAccessMenuItem, "_lastAccessMenuItem");
			this._lastAccessMenuItem.Index = 12;
			this._lastAccessMenuItem.Click += new System.EventHandler(this._lastAccessMenuItem_Click);
			// 
			// _attributesMenuItem
			// 
			resources.ApplyResources(this._attributesMenuItem, "_attributesMenuItem");
			this._attributesMenuItem.Index = 13;
			this._attributesMenuItem.Click += new System.EventHandler(this._attributesMenuItem_Click);
			// 
			// _profileMenuItem
			// 
			resources.ApplyResources(this._profileMenuItem, "_profileMenuItem");
			this._profileMenuItem.Index = 14;
			this._profileMenuItem.Click += new System.EventHandler(this._profileMenuItem_Click);
			// 
			// _separator2
			// 
			resources.ApplyResources(this._separator2, "_separator2");
			this._separator2.Index = 15;
			// 
			// _companyMenuItem
			// 
			resources.ApplyResources(this._companyMenuItem, "_companyMenuItem");
			this._companyMenuItem.Index = 16;
			this._companyMenuItem.Click += new System.EventHandler(this._companyMenuItem_Click);
			// 
			// _titleMenuItem
			// 
			resources.ApplyResources(this._titleMenuItem, "_titleMenuItem");
			this._titleMenuItem.Index = 17;
			this._titleMenuItem.Click += new System.EventHandler(this._titleMenuItem_Click);
			// 
			// _versionMenuItem
			// 
			resources.ApplyResources(this._versionMenuItem, "_versionMenuItem");
			this._versionMenuItem.Index = 18;
			this._versionMenuItem.Click += new System.EventHandler(this._versionMenuItem_Click);
			// 
			// _defaultNamespaceMenuItem
			// 
			resources.ApplyResources(this._defaultNamespaceMenuItem, "_defaultNamespaceMenuItem");
			this._defaultNamespaceMenuItem.Index = 19;
			this._defaultNamespaceMenuItem.Click += new System.EventHandler(this._defaultNamespaceMenuItem_Click);
			// 
			// _authorMenuItem
			// 
			resources.ApplyResources(this._authorMenuItem, "_authorMenuItem");
			this._authorMenuItem.Index = 20;
			this._authorMenuItem.Click += new System.EventHandler(this._authorMenuItem_Click);
			// 
			// _descriptionMenuItem
			// 
			resources.ApplyResources(this._descriptionMenuItem, "_descriptionMenuItem");
			this._descriptionMenuItem.Index = 21;
			this._descriptionMenuItem.Click += new System.EventHandler(this._descriptionMenuItem_Click);
			// 
			// _openFileDialog
			// 
			resources.ApplyResources(this._openFileDialog, "_openFileDialog");
			// 
			// HeaderFooterDialog
			// 
			this.AcceptButton = this._okButton;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._previewControl);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._contentGroupBox);
			this.Controls.Add(this._formatGroupBox);
			this.Controls.Add(this._overallSettingsGroupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HeaderFooterDialog";
			this.ShowInTaskbar = false;
			this._overallSettingsGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._columnsUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._rowsUpDown)).EndInit();
			this._formatGroupBox.ResumeLayout(false);
			this._formatGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._absoluteWidthUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._heightUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._relativeWidthUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._bottomEdgeUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._rightEdgeUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._topEdgeUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._leftEdgeUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._columnSpanningUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._rowSpanningUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._orientationUpDown)).EndInit();
			this._contentGroupBox.ResumeLayout(false);
			this._contentGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		
		#region private event handlers
		
		/// <summary>
		/// Rows and columns accept 0 to 16. The model is resized first, then UpdateControlStates
		/// clamps the selection to the new size.
		/// </summary>
		private void _rowsUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				_headerFooter.Rows = (int)_rowsUpDown.Value;
				UpdateControlStates();
			}
		}
		
		private void _columnsUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				_headerFooter.Columns = (int)_columnsUpDown.Value;
				UpdateControlStates();
			}
		}
		
		/// <summary>
		/// Maps the combo index back to an alignment; index -1 for an empty selection also falls
		/// into the default branch and writes Near.
		/// </summary>
		private void _horizontalAlignmentComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				switch (_horizontalAlignmentComboBox.SelectedIndex)
				{
					case 0:
					default:
						_headerFooter.SetHorizontalAlignment(_nSelectedRow, _nSelectedColumn, StringAlignment.Near);
						break;
                    
					case 1:
						_headerFooter.SetHorizontalAlignment(_nSelectedRow, _nSelectedColumn, StringAlignment.Center);
						break;
                    
					case 2:
						_headerFooter.SetHorizontalAlignment(_nSelectedRow, _nSelectedColumn, StringAlignment.Far);
						break;
				}
				UpdateControlStates();
			}
		}
		
		private void _verticalAlignmentComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				switch (_verticalAlignmentComboBox.SelectedIndex)
				{
					case 0:
					default:
						_headerFooter.SetVerticalAlignment(_nSelectedRow, _nSelectedColumn, StringAlignment.Near);
						break;
                    
					case 1:
						_headerFooter.SetVerticalAlignment(_nSelectedRow, _nSelectedColumn, StringAlignment.Center);
						break;
                    
					case 2:
						_headerFooter.SetVerticalAlignment(_nSelectedRow, _nSelectedColumn, StringAlignment.Far);
						break;
				}
				UpdateControlStates();
			}
		}
		
		/// <summary>
		/// Orientation is a whole number from 0 to 359 and is written to the cell unchanged.
		/// </summary>
		private void _orientationUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				_headerFooter.SetOrientation(_nSelectedRow, _nSelectedColumn, (int)_orientationUpDown.Value);
				UpdateControlStates();
			}
		}
		
		/// <summary>
		/// Row and column spanning range from 1 to 16, the same upper limit as the grid size.
		/// </summary>
		private void _rowSpanningUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				_headerFooter.SetRowSpanning(_nSelectedRow, _nSelectedColumn, (int)_rowSpanningUpDown.Value);
				UpdateControlStates();
			}
		}
		
		private void _columnSpanningUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				_headerFooter.SetColumnSpanning(_nSelectedRow, _nSelectedColumn, (int)_columnSpanningUpDown.Value);
				UpdateControlStates();
			}
		}
		
		/// <summary>
		/// The width check box, the type combo and both width spin boxes all lead to WidthChanged,
		/// which rebuilds the width from all of them at once.
		/// </summary>
		private void _widthCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				WidthChanged();
			}
		}
		
		private void _widthUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				WidthChanged();
			}
		}
		
		private void _widthComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				WidthChanged();
			}
		}
		
		/// <summary>
		/// A height shown as 1.5 is stored as 150, the inverse of the division in
		/// UpdateControlStates.
		/// </summary>
		private void _heightUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				_headerFooter.SetRowHeight(_nSelectedRow, (int)(_heightUpDown.Value * 100));
				UpdateControlStates();
			}
		}
		
		/// <summary>
		/// Needs no guard, since only a user click raises it. The font dialog opens on the cell's
		/// current font and color, and the model changes only when the user confirms with OK.
		/// ShowColor is on, so the chosen color comes back with the font.
		/// </summary>
		private void _fontButton_Click(object sender, System.EventArgs e)
		{
			_fontDialog.Font = _headerFooter.GetFont(_nSelectedRow, _nSelectedColumn);
			_fontDialog.Color = _headerFooter.GetForeColor(_nSelectedRow, _nSelectedColumn);
			if (_fontDialog.ShowDialog(this) == DialogResult.OK)
			{
				_headerFooter.SetFont(_nSelectedRow, _nSelectedColumn, _fontDialog.Font);
				_headerFooter.SetForeColor(_nSelectedRow, _nSelectedColumn, _fontDialog.Color);
				UpdateControlStates();
			}
		}
		
		private void _leftEdgeCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				LeftEdgeChanged();
			}
		}
		
		private void _leftEdgeColorPicker_SelectedColorChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				LeftEdgeChanged();
			}
		}
		
		private void _leftEdgeUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				LeftEdgeChanged();
			}
		}
		
		private void _topEdgeCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				TopEdgeChanged();
			}
		}
		
		private void _topEdgeColorPicker_SelectedColorChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				TopEdgeChanged();
			}
		}
		
		private void _topEdgeUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				TopEdgeChanged();
			}
		}
		
		private void _rightEdgeCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				RightEdgeChanged();
			}
		}
		
		private void _rightEdgeColorPicker_SelectedColorChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				RightEdgeChanged();
			}
		}
		
		private void _rightEdgeUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				RightEdgeChanged();
			}
		}
		
		private void _bottomEdgeCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				BottomEdgeChanged();
			}
		}
		
		private void _bottomEdgeColorPicker_SelectedColorChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				BottomEdgeChanged();
			}
		}
		
		private void _bottomEdgeUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				BottomEdgeChanged();
			}
		}
		
		private void _fillCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				FillChanged();
			}
		}
		
		private void _fillColorPicker_SelectedColorChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				FillChanged();
			}
		}
		
		private void _lineWrapCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				_headerFooter.SetWrapLines(_nSelectedRow, _nSelectedColumn, _lineWrapCheckBox.Checked);
				UpdateControlStates();
			}
		}
		
		private void _textRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				ContentChanged();
			}
		}
		
		private void _contentTextBox_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				ContentChanged();
			}
		}
		
		private void _pictureRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				ContentChanged();
			}
		}
		
		private void _relativeWidthUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				WidthChanged();
			}
		}
		
		private void _absoluteWidthUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				WidthChanged();
			}
		}
		
		/// <summary>
		/// The font box is not written back to the model; UpdateControlStates, which runs at once
		/// here, replaces any edit with the cell's font string.
		/// </summary>
		private void _fontTextBox_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bDuringUpdate)
			{
				UpdateControlStates();
			}
		}
		
		/// <summary>
		/// The selection follows the clicked cell. The preview and the dialog each keep their own
		/// copy of the indices, so both are set before the controls are refilled. A negative index
		/// from GetCellAt leaves the groups disabled in UpdateControlStates.
		/// </summary>
		private void _previewControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int nRow, nColumn;
			_previewControl.GetCellAt(e.X, e.Y, out nRow, out nColumn);
			_previewControl.SelectedRow = nRow;
			_previewControl.SelectedColumn = nColumn;
			_nSelectedRow = nRow;
			_nSelectedColumn = nColumn;
			UpdateControlStates();
		}
		
		private void _placeholderButton_Click(object sender, System.EventArgs e)
		{
			// Opens the placeholder menu just right of the button, level with its top edge.
			_placeholderMenu.Show(_placeholderButton, new Point(_placeholderButton.Width + 1, 0));
		}
		
		private void _pageMenuItem_Click(object sender, System.EventArgs e)
		{
			// Each menu item inserts a fixed token in braces at the caret; the tokens are kept as
			// plain text in the cell content.
			InsertText("{Page}");
		}
		
		private void _pagesMenuItem_Click(object sender, System.EventArgs e)
		{
			InsertText("{Pages}");
		}
		
		private void _dateMenuItem_Click(object sender, System.EventArgs e)
		{
			InsertText("{Date}");
		}
		
		private void _timeMenuItem_Click(object sender, System.EventArgs e)
		{
			InsertText("{Time}");
		}
		
		private void _pathMenuItem_Click(object sender, System.EventArgs e)
		{
			InsertText("{Path}");
		}
		
		private void _fileMenuItem_Click(object sender, System.EventArgs e)
		{
			InsertText("{File}");
		}
		
		private void _chapterMenuItem_Click(object sender, System.EventArgs e)
		{
			InsertText("{Chapter}");
		}
		
		private void _sizeMenuItem_Click(object sender, System.EventArgs e)
		{
			InsertText("{Size}");
		}
		
		private void _msdosNameMenuItem_Click(object sender, System.EventArgs e)
		{
			InsertText("{MSDOSName}");
		}
		
		private void _createdMenuItem_Click(object sender, System.EventArgs e)
		{
			InsertText("{Created}");
		}
		
		private void _changedMenuItem_Click(object sender, System.EventArgs e)
		{
			InsertText("{Changed}");
		}
		
		private void _lastAccessMenuItem_Click(object sender, System.EventArgs e)
		{
			InsertText("{LastAccess}");
		}
		
		private void _attributesMenuItem_Click(object sender, System.EventArgs e)
		{
			InsertText("{Attributes}");
		}
		
		private void _profileMenuItem_Click(object sender, System.EventArgs e)
		{
			InsertText("{Profile}");
		}
		
		private void _companyMenuItem_Click(object sender, System.EventArgs e)
		{
			InsertText("{Company}");
		}
		
		private void _titleMenuItem_Click(object sender, System.EventArgs e)
		{
			InsertText("{Title}");
		}
		
		private void _versionMenuItem_Click(object sender, System.EventArgs e)
		{
			InsertText("{Version}");
		}
		
		private void _defaultNamespaceMenuItem_Click(object sender, System.EventArgs e)
		{
			InsertText("{DefaultNamespace}");
		}
		
		private void _authorMenuItem_Click(object sender, System.EventArgs e)
		{
			InsertText("{Author}");
		}
		
		private void _descriptionMenuItem_Click(object sender, System.EventArgs e)
		{
			InsertText("{Description}");
		}
		
		private void _pictureButton_Click(object sender, System.EventArgs e)
		{
			// Fixed key for the file dialog's saved state. The same Guid restores the state before
			// the dialog opens and stores it after a confirmed choice.
			Guid guid = new Guid("{1ED2E973-A5F8-4492-A839-468FE4669A6B}");
			FileDialogHelper.RestoreState(_openFileDialog, guid);
			if (_openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				FileDialogHelper.StoreState(_openFileDialog, guid);
				AuthFileStream authFileStream = null;
				try
				{
					authFileStream = AuthFile.OpenRead(_openFileDialog.FileName);
					byte[] imageData = null;
					// The file is decoded once, both to read it as an image and to re-encode it as
					// PNG.
					Image image = Image.FromStream(authFileStream);
					using (ChunkedMemoryStream outputStream = new ChunkedMemoryStream())
					{
						image.Save(outputStream, ImageFormat.Png);
						// Keeps the smaller of the two encodings. A 300000-byte file whose PNG
						// takes 40000 bytes stores the PNG, while a 20000-byte file whose PNG
						// takes 60000 bytes stores the file bytes. Equal lengths keep the file
						// bytes.
						if (outputStream.Length < authFileStream.Length)
						{
							imageData = new byte[outputStream.Length];
							// Rewinds because Save left the position at the end of the output.
							outputStream.Seek(0, SeekOrigin.Begin);
							outputStream.Read(imageData, 0, imageData.Length);
						}
						else
						{
							imageData = new byte[authFileStream.Length];
							// Decoding read through the file stream, so it must be rewound before
							// its bytes are copied.
							authFileStream.Seek(0, SeekOrigin.Begin);
							authFileStream.Read(imageData, 0, imageData.Length);
						}
					}
					PictureCellContent pictureCellContent = new PictureCellContent(imageData);
					_headerFooter.SetContent(_nSelectedRow, _nSelectedColumn, pictureCellContent);
					// The cell content is set directly here. This path does not go through
					// ContentChanged, so the Tag bytes are updated here as well.
					_pictureBox.Image = pictureCellContent.Image;
					_pictureBox.Tag = imageData;
					// UpdateControlStates reads the stored content back, so the picture radio
					// button ends up checked and showing the new image.
					UpdateControlStates();
				}
				catch(Exception exc)
				{
					// A failure at any step, including a file that is not an image, is shown
					// through the engine's message service. The cell changes only if SetContent
					// was reached.
					APEnvironment.Engine.MessageService.Error(exc.Message);
				}
				finally
				{
					// The file stream is closed on every path, including after an error.
					if (authFileStream != null)
					{
						authFileStream.Close();
					}
				}
			}
		}

		#endregion
	}
	
	#endregion
}
