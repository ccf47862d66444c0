/*
 * A modal dialog that collects how a visual element is to be multiplied: element counts, offsets,
 * the order the copies are laid out in, and array start indices and increments. It is the view
 * half of a pair; the constructor creates a MultiplyElementDialogController and hands it this
 * form. The controller then pushes values, limits, visibility and errors back through the public
 * Show, Consider and Set methods. User edits raise the control event handlers, which forward the
 * new value to the controller unless _bFromController shows the change came from the controller
 * itself. Ok asks the controller for the final MultiplierResult, and Reset asks it to restore the
 * defaults.
 */
namespace PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	
	/// <summary>
	/// Receives controller updates through IMultiplyElementDialogModelListener and sends user input
	/// back through the view listener it creates.
	/// </summary>
	public class MultiplyElementDialog : Form, IMultiplyElementDialogModelListener, IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// The controller created in the constructor; every handler below forwards to it.
		/// </summary>
		private IMultiplyElementDialogViewListener _multiplyElementDialogViewListener;
		/// <summary>
		/// Set to true while a controller-driven update writes into a control, so the ValueChanged
		/// and CheckedChanged events that write raises are not reported back to the controller.
		/// Each setter clears it in a finally block, because a flag left set by an exception would
		/// silence all later user input.
		/// </summary>
		private bool _bFromController = false;
		/// <summary>
		/// Holds an empty MultiplierResult from construction until Ok replaces it, so a cancelled
		/// dialog still returns a non-null Result.
		/// </summary>
		private MultiplierResult _result;
		/// <summary>
		/// Maps each arrangement to a resource file name. The four corner entries contain a {0}
		/// slot for the orientation text; the four single-direction entries have none, so
		/// string.Format returns them unchanged.
		/// </summary>
		static private Dictionary<EElementArrangement, string> s_mapAcknowledgeMethodBitmapNames = new Dictionary<EElementArrangement, string>();
		
		private IContainer components;
		private Button _btnReset;
		private Button _btnCancel;
		private Button _btnOk;
		private ErrorProvider _errorProvider;
		private TabControl _tabControlMain;
		private TabPage _tabPageBasic;
		private GroupBox _gbOffset;
		private NumericUpDown _nudVerticalOffset;
		private Label _lblVerticalOffset;
		private NumericUpDown _nudHorizontalOffset;
		private Label _lblHorizontalOffset;
		private GroupBox _gbTotalNumberOfElements;
		private NumericUpDown _nudVertical;
		private Label _lblVertical;
		private NumericUpDown _nudHorizontal;
		private Label _lblHorizontal;
		private TabPage _tabPageAdvanced;
		private GroupBox _gbArrayAccess1Dim;
		private NumericUpDown _nudIncrement;
		private Label _lblIncrement;
		private NumericUpDown _nudInitialIndex;
		private Label _lblStartIndex;
		private GroupBox _gbArrangement1DimHorizontal;
		private GroupBox _gbPreview1DimHorizontal;
		private Label _lblPreview1DimHorizontal;
		private RadioButton _rbFromRight;
		private RadioButton _rbFromLeft;
		private GroupBox _gbArrayAccess2Dim;
		private Label _lbl2ndDimension;
		private NumericUpDown _nudIncrement2ndDim;
		private NumericUpDown _nudInitialIndex2ndDim;
		private Label _lblFirstDimension;
		private NumericUpDown _nudIncrement1stDim;
		private Label _lblIncrement1stDim;
		private NumericUpDown _nudInitialIndex1stDim;
		private Label _lblStartIndex1stDim;
		private GroupBox _gbArrangement1DimVertical;
		private GroupBox _gbPreview1DimVertical;
		private Label _lblPreview1DimVertical;
		private RadioButton _rbFromBottom;
		private RadioButton _rbFromTop;
		private GroupBox _gbArrangement2Dim;
		private GroupBox _gbOrientation;
		private RadioButton _rbColumnByColumn;
		private RadioButton _rbLineByLine;
		private GroupBox _gbPreview2Dim;
		private Label _lblPreview2Dim;
		private RadioButton _rbFromTopRight;
		private RadioButton _rbFromBottomRight;
		private RadioButton _rbFromBottomLeft;
		private RadioButton _rbFromTopLeft;
		private ToolTip toolTip1;
		
		/// <summary>
		/// Fills the shared map once, before any dialog instance can look up a preview image.
		/// </summary>
		static MultiplyElementDialog()
		{
			s_mapAcknowledgeMethodBitmapNames.Add(EElementArrangement.FromTopLeft, "OrderTopLeft{0}.png");
			s_mapAcknowledgeMethodBitmapNames.Add(EElementArrangement.FromTopRight, "OrderTopRight{0}.png");
			s_mapAcknowledgeMethodBitmapNames.Add(EElementArrangement.FromBottomLeft, "OrderBottomLeft{0}.png");
			s_mapAcknowledgeMethodBitmapNames.Add(EElementArrangement.FromBottomRight, "OrderBottomRight{0}.png");
			s_mapAcknowledgeMethodBitmapNames.Add(EElementArrangement.FromLeft, "OrderLeft.png");
			s_mapAcknowledgeMethodBitmapNames.Add(EElementArrangement.FromRight, "OrderRight.png");
			s_mapAcknowledgeMethodBitmapNames.Add(EElementArrangement.FromTop, "OrderTop.png");
			s_mapAcknowledgeMethodBitmapNames.Add(EElementArrangement.FromBottom, "OrderBottom.png");
		}
		
		/// <summary>
		/// InitializeComponent runs first so the controls exist before the controller is handed
		/// this view and initialized with arrayInfos.
		/// </summary>
		internal MultiplyElementDialog(ArrayInformation arrayInfos)
		{
			InitializeComponent();
			_multiplyElementDialogViewListener = new MultiplyElementDialogController(this);
			_multiplyElementDialogViewListener.Initialize(arrayInfos);
			_result = new MultiplierResult();
		}
		
		/// <summary>Result ok or cancel</summary>
		internal MultiplierResult Result
		{
			get { return _result; }
		}

		/// <summary>
		/// Only delegates; the controller then pushes the default values back through the Show
		/// methods.
		/// </summary>
		void _reset_Click(object sender, System.EventArgs e)
		{
			_multiplyElementDialogViewListener.UseDefaultSettings();
		}

		/// <summary>
		/// _btnOk has DialogResult.OK, so the dialog closes after this handler returns, with Result
		/// holding what the controller's Ok returned.
		/// </summary>
		void _ok_Click(object sender, System.EventArgs e)
		{
			_result = _multiplyElementDialogViewListener.Ok();
		}
		
		/// <summary>
		/// Builds the resource name and shows it in the preview label of the matching group. For
		/// example, FromTopRight with ColumnByColumn gives "OrderTopRightColumnByColumn.png", and
		/// FromLeft gives "OrderLeft.png" whatever the orientation. An orientation outside the two
		/// cases leaves the slot empty. An unmapped arrangement or a failed load leaves the current
		/// image in place.
		/// </summary>
		private void ShowPreviewImage(EElementArrangement elementArrangement, EElementOrientation elementOrientation)
		{
			string sBitmap = null;
			if (s_mapAcknowledgeMethodBitmapNames.TryGetValue(elementArrangement, out sBitmap))
			{
				string sOrientation = string.Empty;
				switch (elementOrientation)
				{
					case EElementOrientation.LineByLine:
						sOrientation = "LineByLine";
						break;
					case EElementOrientation.ColumnByColumn:
						sOrientation = "ColumnByColumn";
						break;
				}
				
				sBitmap = string.Format(sBitmap, sOrientation);
				// The as-cast yields null when the resource is missing or is not a Bitmap, and
				// then no label changes.
				Bitmap previewImage = APEnvironment.Engine.ResourceManager.GetBitmap(GetType(),
					"_3S.ElreVia.VisualEditor.Resources." + sBitmap) as Bitmap;
				
				if (previewImage != null)
				{
					switch (elementArrangement)
					{
						case EElementArrangement.FromTopLeft:
						case EElementArrangement.FromTopRight:
						case EElementArrangement.FromBottomLeft:
						case EElementArrangement.FromBottomRight:
							_lblPreview2Dim.Image = previewImage;
							break;
						case EElementArrangement.FromLeft:
						case EElementArrangement.FromRight:
							_lblPreview1DimHorizontal.Image = previewImage;
							break;
						case EElementArrangement.FromTop:
						case EElementArrangement.FromBottom:
							_lblPreview1DimVertical.Image = previewImage;
							break;
					}
				}
			}
		}
		
		/// <summary>
		/// Only the two offset positions are handled; any other position is ignored. No guard flag
		/// is needed because changing Enabled raises no value event.
		/// </summary>
		public void SetEnabled(EEditorPosition editorPosition, bool bEnable)
		{
			switch (editorPosition)
			{
				case EEditorPosition.HorizontalOffset:
					_nudHorizontalOffset.Enabled = bEnable;
					_lblHorizontalOffset.Enabled = bEnable;
					break;
				case EEditorPosition.VerticalOffset:
					_nudVerticalOffset.Enabled = bEnable;
					_lblVerticalOffset.Enabled = bEnable;
					break;
			}
		}
		
		/// <summary>
		/// Only these five group boxes can be shown or hidden; other positions do nothing.
		/// </summary>
		public void SetVisible(EEditorPosition editorPosition, bool bVisible)
		{
			switch (editorPosition)
			{
				case EEditorPosition.ArrayAccess1Dim:
					_gbArrayAccess1Dim.Visible = bVisible;
					break;
				case EEditorPosition.ArrayAccess2Dim:
					_gbArrayAccess2Dim.Visible = bVisible;
					break;
				case EEditorPosition.Arrangement1DimHorizontal:
					_gbArrangement1DimHorizontal.Visible = bVisible;
					break;
				case EEditorPosition.Arrangement1DimVertical:
					_gbArrangement1DimVertical.Visible = bVisible;
					break;
				case EEditorPosition.Arrangement2Dim:
					_gbArrangement2Dim.Visible = bVisible;
					break;
			}	
		}
		
		/// <summary>
		/// Only the Ok position shows an error, as a blinking icon beside the Ok button. Messages
		/// for other positions are dropped; an empty message clears the icon.
		/// </summary>
		public void ShowErrorMessage(EEditorPosition eEditorPosition, string stErrorMessage)
		{
			if (eEditorPosition == EEditorPosition.Ok)
			{
				_errorProvider.SetError(_btnOk, stErrorMessage);
				_errorProvider.SetIconAlignment(_btnOk, ErrorIconAlignment.TopLeft);
			}
		}

		/// <summary>
		/// Lowering Maximum below the current value makes NumericUpDown clamp Value, which raises
		/// ValueChanged. The flag keeps that from being echoed: a value of 5 with iCount 3 becomes
		/// 3 without the controller being told.
		/// </summary>
		public void ConsiderMaxCountHorizontalElements(int iCount)
		{
			_bFromController = true;
			try
			{
				_nudHorizontal.Maximum = iCount;
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void ConsiderMaxCountVerticalElements(int iCount)
		{
			_bFromController = true;
			try
			{
				_nudVertical.Maximum = iCount;
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// Assigning a Value outside Minimum..Maximum throws ArgumentOutOfRangeException. The count
		/// controls have a minimum of 1, so the controller must send at least 1 and no more than
		/// the last maximum it set.
		/// </summary>
		public void ShowCountHorizontalElements(int iCountElements)
		{
			_bFromController = true;
			try
			{
				_nudHorizontal.Value = iCountElements;
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void ShowCountVerticalElements(int iCountElements)
		{
			_bFromController = true;
			try
			{
				_nudVertical.Value = iCountElements;
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// The offset controls accept 0 to 99999, the designer maximum and the default minimum.
		/// </summary>
		public void ShowVerticalOffset(int iOffset)
		{
			_bFromController = true;
			try
			{
				_nudVerticalOffset.Value = iOffset;
			}
			finally
			{
				_bFromController = false;
			}
		}
		
		public void ShowHorizontalOffset(int iOffset)
		{
			_bFromController = true;
			try
			{
				_nudHorizontalOffset.Value = iOffset;
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// Checking one radio button unchecks its siblings in the same group box, and both raise
		/// CheckedChanged. The flag keeps either from reaching the controller. The preview is
		/// refreshed after the flag is cleared, since loading an image raises no handler.
		/// </summary>
		public void ShowArrangement(EElementArrangement elementArrangement, EElementOrientation elementOrientation)
		{
			_bFromController = true;
			try
			{
				switch (elementArrangement)
				{
					case EElementArrangement.FromTopLeft:
						_rbFromTopLeft.Checked = true;
						break;
					case EElementArrangement.FromTopRight:
						_rbFromTopRight.Checked = true;
						break;
					case EElementArrangement.FromBottomLeft:
						_rbFromBottomLeft.Checked = true;
						break;
					case EElementArrangement.FromBottomRight:
						_rbFromBottomRight.Checked = true;
						break;
					case EElementArrangement.FromLeft:
						_rbFromLeft.Checked = true;
						break;
					case EElementArrangement.FromRight:
						_rbFromRight.Checked = true;
						break;
					case EElementArrangement.FromTop:
						_rbFromTop.Checked = true;
						break;
					case EElementArrangement.FromBottom:
						_rbFromBottom.Checked = true;
						break;
				}
			}
			finally
			{
				_bFromController = false;
			}
			
			ShowPreviewImage(elementArrangement, elementOrientation);
		}
		
		/// <summary>
		/// Only the orientation radio buttons change here; the preview image is refreshed by
		/// ShowArrangement.
		/// </summary>
		public void ShowOrientation(EElementArrangement elementArrangement, EElementOrientation elementOrientation)
		{
			_bFromController = true;
			try
			{
				switch (elementOrientation)
				{
					case EElementOrientation.LineByLine:
						_rbLineByLine.Checked = true;
						break;
					case EElementOrientation.ColumnByColumn:
						_rbColumnByColumn.Checked = true;
						break;
				}
			}
			finally
			{
				_bFromController = false;
			}
		}
		
		/// <summary>
		/// Dimension 1 limits both the one-dimension start index and the first-dimension start
		/// index of the two-dimension group, so both panels share one range. Dimensions other than
		/// 1 or 2 are ignored.
		/// </summary>
		public void ConsiderMaxStartIndex(int iForWhichDimension, int iMax)
		{
			_bFromController = true;
			try
			{
				if (1 == iForWhichDimension)
				{
					_nudInitialIndex.Maximum = iMax;
					_nudInitialIndex1stDim.Maximum = iMax;
				}
				else if (2 == iForWhichDimension)
				{
					_nudInitialIndex2ndDim.Maximum = iMax;
				}
			}
			finally
			{
				_bFromController = false;
			}
		}
		
		/// <summary>
		/// Uses the same dimension mapping as ConsiderMaxStartIndex; the start index controls have
		/// no designer minimum, so their lower bound is 0 until this is called.
		/// </summary>
		public void ConsiderMinStartIndex(int iForWhichDimension, int iMin)
		{
			_bFromController = true;
			try
			{
				if (1 == iForWhichDimension)
				{
					_nudInitialIndex.Minimum = iMin;
					_nudInitialIndex1stDim.Minimum = iMin;
				}
				else if (2 == iForWhichDimension)
				{
					_nudInitialIndex2ndDim.Minimum = iMin;
				}
			}
			finally
			{
				_bFromController = false;
			}
		}
		
		/// <summary>
		/// Only maxima are pushed for increments; their minimum stays at the designer value of 1.
		/// </summary>
		public void ConsiderMaxIncrement(int iForWhichDimension, int iMax)
		{
			_bFromController = true;
			try
			{
				if (1 == iForWhichDimension)
				{
					_nudIncrement.Maximum = iMax;
					_nudIncrement1stDim.Maximum = iMax;
				}
				else if (2 == iForWhichDimension)
				{
					_nudIncrement2ndDim.Maximum = iMax;
				}
			}
			finally
			{
				_bFromController = false;
			}
		}
		
		/// <summary>
		/// Writes dimension 1 into both first-dimension controls so they stay in step. A value
		/// outside a control's current range throws, so limits should be set before values.
		/// </summary>
		public void ShowStartIndex(int iForWhichDimension, int iStartIndex)
		{
			_bFromController = true;
			try
			{
				if (1 == iForWhichDimension)
				{
					_nudInitialIndex.Value = iStartIndex;
					_nudInitialIndex1stDim.Value = iStartIndex;
				}
				else if (2 == iForWhichDimension)
				{
					_nudInitialIndex2ndDim.Value = iStartIndex;
				}
			}
			finally
			{
				_bFromController = false;
			}
		}
		
		public void ShowIncrement(int iForWhichDimension, int iIncrement)
		{
			_bFromController = true;
			try
			{
				if (1 == iForWhichDimension)
				{
					_nudIncrement.Value = iIncrement;
					_nudIncrement1stDim.Value = iIncrement;
				}
				else if (2 == iForWhichDimension)
				{
					_nudIncrement2ndDim.Value = iIncrement;
				}
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// Convert.ToInt32 turns the decimal Value into the integer the controller expects.
		/// </summary>
		void _nudHorizontal_ValueChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
				_multiplyElementDialogViewListener.CountHorizontalElementsChanged(Convert.ToInt32(_nudHorizontal.Value));
		}

		void _nudVertical_ValueChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
				_multiplyElementDialogViewListener.CountVerticalElementsChanged(Convert.ToInt32(_nudVertical.Value));
		}

		/// <summary>
		/// CheckedChanged fires on both checking and unchecking, and this handler does not test
		/// Checked. One user click can therefore report both the previous and the newly chosen
		/// arrangement to the controller.
		/// </summary>
		void _rbFromTopLeft_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
				_multiplyElementDialogViewListener.ArrangementChanged(EElementArrangement.FromTopLeft);
		}

		void _rbFromTopRight_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
				_multiplyElementDialogViewListener.ArrangementChanged(EElementArrangement.FromTopRight);
		}

		void _rbFromBottomLeft_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
				_multiplyElementDialogViewListener.ArrangementChanged(EElementArrangement.FromBottomLeft);
		}

		void _rbFromBottomRight_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
				_multiplyElementDialogViewListener.ArrangementChanged(EElementArrangement.FromBottomRight);
		}

		void _rbFromTop_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
				_multiplyElementDialogViewListener.ArrangementChanged(EElementArrangement.FromTop);
		}

		void _rbFromBottom_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
				_multiplyElementDialogViewListener.ArrangementChanged(EElementArrangement.FromBottom);
		}

		void _rbFromLeft_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
				_multiplyElementDialogViewListener.ArrangementChanged(EElementArrangement.FromLeft);
		}

		void _rbFromRight_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
				_multiplyElementDialogViewListener.ArrangementChanged(EElementArrangement.FromRight);
		}
		
		/// <summary>
		/// User changes to the offsets are forwarded only when they do not come from the
		/// controller.
		/// </summary>
		void _nudHorizontalOffset_ValueChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
				_multiplyElementDialogViewListener.HorizontalOffsetChanged(Convert.ToInt32(_nudHorizontalOffset.Value));
		}

		void _nudVerticalOffset_ValueChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
				_multiplyElementDialogViewListener.VerticalOffsetChanged(Convert.ToInt32(_nudVerticalOffset.Value));
		}
		
		/// <summary>
		/// This control and _nudInitialIndex both report dimension 1, so the controller gets the
		/// same message from either panel.
		/// </summary>
		void _nudInitialIndex1stDim_ValueChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
				_multiplyElementDialogViewListener.StartIndexChanged(1, Convert.ToInt32(_nudInitialIndex1stDim.Value));
		}

		void _nudIncrement1stDim_ValueChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
				_multiplyElementDialogViewListener.IncrementChanged(1, Convert.ToInt32(_nudIncrement1stDim.Value));
		}
		
		void _nudInitialIndex2ndDim_ValueChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
				_multiplyElementDialogViewListener.StartIndexChanged(2, Convert.ToInt32(_nudInitialIndex2ndDim.Value));
		}

		void _nudIncrement2ndDim_ValueChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
				_multiplyElementDialogViewListener.IncrementChanged(2, Convert.ToInt32(_nudIncrement2ndDim.Value));
		}

		/// <summary>
		/// Counterpart of the first-dimension start index in the one-dimension group; it reports as
		/// dimension 1 as well.
		/// </summary>
		void _nudInitialIndex_ValueChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
				_multiplyElementDialogViewListener.StartIndexChanged(1, Convert.ToInt32(_nudInitialIndex.Value));
		}

		void _nudIncrement_ValueChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
				_multiplyElementDialogViewListener.IncrementChanged(1, Convert.ToInt32(_nudIncrement.Value));
		}
		
		/// <summary>
		/// Like the arrangement handlers, this also fires when the button is unchecked.
		/// </summary>
		void _rbLineByLine_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
				_multiplyElementDialogViewListener.OrientationChanged(EElementOrientation.LineByLine);
		}

		void _rbColumnByColumn_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
				_multiplyElementDialogViewListener.OrientationChanged(EElementOrientation.ColumnByColumn);
		}
		
		#region IHasAssociatedOnlineHelpTopic Members

		/// <summary>
		/// Returns no keyword; help is found only through the fixed topic path in GetOnlineHelpUrl,
		/// which points into a compiled .chm help file.
		/// </summary>
		public string GetOnlineHelpKeyword()
		{
			return null;
		}
		
		public string GetOnlineHelpUrl()
		{
			return @"core_visualization.chm::/_visu_cmd_multiply_visu_element.htm";
		}
		
		#endregion
		
		/// <summary>
		/// components owns the ErrorProvider and the ToolTip; the child controls are disposed by
		/// the base Form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Creates the controls, applies localized layout and text from resources, and hooks each
		/// event handler. The count and increment controls get a minimum and initial value of 1,
		/// and the offsets get a maximum of 99999. Cancel has DialogResult.Cancel and no Click
		/// handler, so cancelling leaves Result as the empty one from the constructor. Enter and
		/// Escape map to Ok and Cancel through AcceptButton and CancelButton.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MultiplyElementDialog));
			this._btnReset = new Button();
			this._btnCancel = new Button();
			this._btnOk = new Button();
			this._errorProvider = new ErrorProvider(this.components);
			this._tabControlMain = new TabControl();
			this._tabPageBasic = new TabPage();
			this._gbArrangement2Dim = new GroupBox();
			this._gbOrientation = new GroupBox();
			this._rbColumnByColumn = new RadioButton();
			this._rbLineByLine = new RadioButton();
			this._gbPreview2Dim = new GroupBox();
			this._lblPreview2Dim = new Label();
			this._rbFromTopRight = new RadioButton();
			this._rbFromBottomRight = new RadioButton();
			this._rbFromBottomLeft = new RadioButton();
			this._rbFromTopLeft = new RadioButton();
			this._gbArrangement1DimHorizontal = new GroupBox();
			this._gbPreview1DimHorizontal = new GroupBox();
			this._lblPreview1DimHorizontal = new Label();
			this._rbFromRight = new RadioButton();
			this._rbFromLeft = new RadioButton();
			this._gbOffset = new GroupBox();
			this._nudVerticalOffset = new NumericUpDown();
			this._lblVerticalOffset = new Label();
			this._nudHorizontalOffset = new NumericUpDown();
			this._lblHorizontalOffset = new Label();
			this._gbTotalNumberOfElements = new GroupBox();
			this._nudVertical = new NumericUpDown();
			this._lblVertical = new Label();
			this._nudHorizontal = new NumericUpDown();
			this._lblHorizontal = new Label();
			this._gbArrangement1DimVertical = new GroupBox();
			this._gbPreview1DimVertical = new GroupBox();
			this._lblPreview1DimVertical = new Label();
			this._rbFromBottom = new RadioButton();
			this._rbFromTop = new RadioButton();
			this._tabPageAdvanced = new TabPage();
			this._gbArrayAccess1Dim = new GroupBox();
			this._nudIncrement = new NumericUpDown();
			this._lblIncrement = new Label();
			this._nudInitialIndex = new NumericUpDown();
			this._lblStartIndex = new Label();
			this._gbArrayAccess2Dim = new GroupBox();
			this._lbl2ndDimension = new Label();
			this._nudIncrement2ndDim = new NumericUpDown();
			this._nudInitialIndex2ndDim = new NumericUpDown();
			this._lblFirstDimension = new Label();
			this._nudIncrement1stDim = new NumericUpDown();
			this._lblIncrement1stDim = new Label();
			this._nudInitialIndex1stDim = new NumericUpDown();
			this._lblStartIndex1stDim = new Label();
			this.toolTip1 = new ToolTip(this.components);
			((ISupportInitialize)(this._errorProvider)).BeginInit();
			this._tabControlMain.SuspendLayout();
			this._tabPageBasic.SuspendLayout();
			this._gbArrangement2Dim.SuspendLayout();
			this._gbOrientation.SuspendLayout();
			this._gbPreview2Dim.SuspendLayout();
			this._gbArrangement1DimHorizontal.SuspendLayout();
			this._gbPreview1DimHorizontal.SuspendLayout();
			this._gbOffset.SuspendLayout();
			((ISupportInitialize)(this._nudVerticalOffset)).BeginInit();
			((ISupportInitialize)(this._nudHorizontalOffset)).BeginInit();
			this._gbTotalNumberOfElements.SuspendLayout();
			((ISupportInitialize)(this._nudVertical)).BeginInit();
			((ISupportInitialize)(this._nudHorizontal)).BeginInit();
			this._gbArrangement1DimVertical.SuspendLayout();
			this._gbPreview1DimVertical.SuspendLayout();
			this._tabPageAdvanced.SuspendLayout();
			this._gbArrayAccess1Dim.SuspendLayout();
			((ISupportInitialize)(this._nudIncrement)).BeginInit();
			((ISupportInitialize)(this._nudInitialIndex)).BeginInit();
			this._gbArrayAccess2Dim.SuspendLayout();
			((ISupportInitialize)(this._nudIncrement2ndDim)).BeginInit();
			((ISupportInitialize)(this._nudInitialIndex2ndDim)).BeginInit();
			((ISupportInitialize)(this._nudIncrement1stDim)).BeginInit();
			((ISupportInitialize)(this._nudInitialIndex1stDim)).BeginInit();
			this.SuspendLayout();
			// 
			// _btnReset
			// 
			resources.ApplyResources(this._btnReset, "_btnReset");
			this._btnReset.Name = "_btnReset";
			this._btnReset.UseVisualStyleBackColor = true;
			this._btnReset.Click += new EventHandler(this._reset_Click);
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.UseVisualStyleBackColor = true;
			// 
			// _btnOk
			// 
			this._btnOk.DialogResult = DialogResult.OK;
			resources.ApplyResources(this._btnOk, "_btnOk");
			this._btnOk.Name = "_btnOk";
			this._btnOk.UseVisualStyleBackColor = true;
			this._btnOk.Click += new EventHandler(this._ok_Click);
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = ErrorBlinkStyle.AlwaysBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// _tabControlMain
			// 
			this._tabControlMain.Controls.Add(this._tabPageBasic);
			this._tabControlMain.Controls.Add(this._tabPageAdvanced);
			resources.ApplyResources(this._tabControlMain, "_tabControlMain");
			this._tabControlMain.Name = "_tabControlMain";
			this._tabControlMain.SelectedIndex = 0;
			// 
			// _tabPageBasic
			// 
			this._tabPageBasic.Controls.Add(this._gbArrangement2Dim);
			this._tabPageBasic.Controls.Add(this._gbArrangement1DimHorizontal);
			this._tabPageBasic.Controls.Add(this._gbOffset);
			this._tabPageBasic.Controls.Add(this._gbTotalNumberOfElements);
			this._tabPageBasic.Controls.Add(this._gbArrangement1DimVertical);
			resources.ApplyResources(this._tabPageBasic, "_tabPageBasic");
			this._tabPageBasic.Name = "_tabPageBasic";
			this._tabPageBasic.UseVisualStyleBackColor = true;
			// 
			// _gbArrangement2Dim
			// 
			this._gbArrangement2Dim.Controls.Add(this._gbOrientation);
			this._gbArrangement2Dim.Controls.Add(this._gbPreview2Dim);
			this._gbArrangement2Dim.Controls.Add(this._rbFromTopRight);
			this._gbArrangement2Dim.Controls.Add(this._rbFromBottomRight);
			this._gbArrangement2Dim.Controls.Add(this._rbFromBottomLeft);
			this._gbArrangement2Dim.Controls.Add(this._rbFromTopLeft);
			resources.ApplyResources(this._gbArrangement2Dim, "_gbArrangement2Dim");
			this._gbArrangement2Dim.Name = "_gbArrangement2Dim";
			this._gbArrangement2Dim.TabStop = false;
			// 
			// _gbOrientation
			// 
			this._gbOrientation.Controls.Add(this._rbColumnByColumn);
			this._gbOrientation.Controls.Add(this._rbLineByLine);
			resources.ApplyResources(this._gbOrientation, "_gbOrientation");
			this._gbOrientation.Name = "_gbOrientation";
			this._gbOrientation.TabStop = false;
			// 
			// _rbColumnByColumn
			// 
			resources.ApplyResources(this._rbColumnByColumn, "_rbColumnByColumn");
			this._rbColumnByColumn.Name = "_rbColumnByColumn";
			this._rbColumnByColumn.TabStop = true;
			this._rbColumnByColumn.UseVisualStyleBackColor = true;
			this._rbColumnByColumn.CheckedChanged += new EventHandler(this._rbColumnByColumn_CheckedChanged);
			// 
			// _rbLineByLine
			// 
			resources.ApplyResources(this._rbLineByLine, "_rbLineByLine");
			this._rbLineByLine.Name = "_rbLineByLine";
			this._rbLineByLine.TabStop = true;
			this._rbLineByLine.UseVisualStyleBackColor = true;
			this._rbLineByLine.CheckedChanged += new EventHandler(this._rbLineByLine_CheckedChanged);
			// 
			// _gbPreview2Dim
			// 
			this._gbPreview2Dim.Controls.Add(this._lblPreview2Dim);
			resources.ApplyResources(this._gbPreview2Dim, "_gbPreview2Dim");
			this._gbPreview2Dim.Name = "_gbPreview2Dim";
			this._gbPreview2Dim.TabStop = false;
			// 
			// _lblPreview2Dim
			// 
			resources.ApplyResources(this._lblPreview2Dim, "_lblPreview2Dim");
			this._lblPreview2Dim.Name = "_lblPreview2Dim";
			// 
			// _rbFromTopRight
			// 
			resources.ApplyResources(this._rbFromTopRight, "_rbFromTopRight");
			this._rbFromTopRight.Name = "_rbFromTopRight";
			this._rbFromTopRight.TabStop = true;
			this._rbFromTopRight.UseVisualStyleBackColor = true;
			this._rbFromTopRight.CheckedChanged += new EventHandler(this._rbFromTopRight_CheckedChanged);
			// 
			// _rbFromBottomRight
			// 
			resources.ApplyResources(this._rbFromBottomRight, "_rbFromBottomRight");
			this._rbFromBottomRight.Name = "_rbFromBottomRight";
			this._rbFromBottomRight.TabStop = true;
			this._rbFromBottomRight.UseVisualStyleBackColor = true;
			this._rbFromBottomRight.CheckedChanged += new EventHandler(this._rbFromBottomRight_CheckedChanged);
			// 
			// _rbFromBottomLeft
			// 
			resources.ApplyResources(this._rbFromBottomLeft, "_rbFromBottomLeft");
			this._rbFromBottomLeft.Name = "_rbFromBottomLeft";
			this._rbFromBottomLeft.TabStop = true;
			this._rbFromBottomLeft.UseVisualStyleBackColor = true;
			this._rbFromBottomLeft.CheckedChanged += new EventHandler(this._rbFromBottomLeft_CheckedChanged);
			// 
			// _rbFromTopLeft
			// 
			resources.ApplyResources(this._rbFromTopLeft, "_rbFromTopLeft");
			this._rbFromTopLeft.Name = "_rbFromTopLeft";
			this._rbFromTopLeft.TabStop = true;
			this._rbFromTopLeft.UseVisualStyleBackColor = true;
			this._rbFromTopLeft.CheckedChanged += new EventHandler(this._rbFromTopLeft_CheckedChanged);
			// 
			// _gbArrangement1DimHorizontal
			// 
			this._gbArrangement1DimHorizontal.Controls.Add(this._gbPreview1DimHorizontal);
			this._gbArrangement1DimHorizontal.Controls.Add(this._rbFromRight);
			this._gbArrangement1DimHorizontal.Controls.Add(this._rbFromLeft);
			resources.ApplyResources(this._gbArrangement1DimHorizontal, "_gbArrangement1DimHorizontal");
			this._gbArrangement1DimHorizontal.Name = "_gbArrangement1DimHorizontal";
			this._gbArrangement1DimHorizontal.TabStop = false;
			// 
			// _gbPreview1DimHorizontal
			// 
			this._gbPreview1DimHorizontal.Controls.Add(this._lblPreview1DimHorizontal);
			resources.ApplyResources(this._gbPreview1DimHorizontal, "_gbPreview1DimHorizontal");
			this._gbPreview1DimHorizontal.Name = "_gbPreview1DimHorizontal";
			this._gbPreview1DimHorizontal.TabStop = false;
			// 
			// _lblPreview1DimHorizontal
			// 
			resources.ApplyResources(this._lblPreview1DimHorizontal, "_lblPreview1DimHorizontal");
			this._lblPreview1DimHorizontal.Name = "_lblPreview1DimHorizontal";
			// 
			// _rbFromRight
			// 
			resources.ApplyResources(this._rbFromRight, "_rbFromRight");
			this._rbFromRight.Name = "_rbFromRight";
			this._rbFromRight.TabStop = true;
			this._rbFromRight.UseVisualStyleBackColor = true;
			this._rbFromRight.CheckedChanged += new EventHandler(this._rbFromRight_CheckedChanged);
			// 
			// _rbFromLeft
			// 
			resources.ApplyResources(this._rbFromLeft, "_rbFromLeft");
			this._rbFromLeft.Name = "_rbFromLeft";
			this._rbFromLeft.TabStop = true;
			this._rbFromLeft.UseVisualStyleBackColor = true;
			this._rbFromLeft.CheckedChanged += new EventHandler(this._rbFromLeft_CheckedChanged);
			// 
			// _gbOffset
			// 
			this._gbOffset.Controls.Add(this._nudVerticalOffset);
			this._gbOffset.Controls.Add(this._lblVerticalOffset);
			this._gbOffset.Controls.Add(this._nudHorizontalOffset);
			this._gbOffset.Controls.Add(this._lblHorizontalOffset);
			resources.ApplyResources(this._gbOffset, "_gbOffset");
			this._gbOffset.Name = "_gbOffset";
			this._gbOffset.TabStop = false;
			// 
			// _nudVerticalOffset
			// 
			resources.ApplyResources(this._nudVerticalOffset, "_nudVerticalOffset");
			this._nudVerticalOffset.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
			this._nudVerticalOffset.Name = "_nudVerticalOffset";
			this.toolTip1.SetToolTip(this._nudVerticalOffset, resources.GetString("_nudVerticalOffset.ToolTip"));
			this._nudVerticalOffset.ValueChanged += new EventHandler(this._nudVerticalOffset_ValueChanged);
			// 
			// _lblVerticalOffset
			// 
			resources.ApplyResources(this._lblVerticalOffset, "_lblVerticalOffset");
			this._lblVerticalOffset.Name = "_lblVerticalOffset";
			// 
			// _nudHorizontalOffset
			// 
			resources.ApplyResources(this._nudHorizontalOffset, "_nudHorizontalOffset");
			this._nudHorizontalOffset.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
			this._nudHorizontalOffset.Name = "_nudHorizontalOffset";
			this.toolTip1.SetToolTip(this._nudHorizontalOffset, resources.GetString("_nudHorizontalOffset.ToolTip"));
			this._nudHorizontalOffset.ValueChanged += new EventHandler(this._nudHorizontalOffset_ValueChanged);
			// 
			// _lblHorizontalOffset
			// 
			resources.ApplyResources(this._lblHorizontalOffset, "_lblHorizontalOffset");
			this._lblHorizontalOffset.Name = "_lblHorizontalOffset";
			// 
			// _gbTotalNumberOfElements
			// 
			this._gbTotalNumberOfElements.Controls.Add(this._nudVertical);
			this._gbTotalNumberOfElements.Controls.Add(this._lblVertical);
			this._gbTotalNumberOfElements.Controls.Add(this._nudHorizontal);
			this._gbTotalNumberOfElements.Controls.Add(this._lblHorizontal);
			resources.ApplyResources(this._gbTotalNumberOfElements, "_gbTotalNumberOfElements");
			this._gbTotalNumberOfElements.Name = "_gbTotalNumberOfElements";
			this._gbTotalNumberOfElements.TabStop = false;
			// 
			// _nudVertical
			// 
			resources.ApplyResources(this._nudVertical, "_nudVertical");
			this._nudVertical.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this._nudVertical.Name = "_nudVertical";
			this._nudVertical.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this._nudVertical.ValueChanged += new EventHandler(this._nudVertical_ValueChanged);
			// 
			// _lblVertical
			// 
			resources.ApplyResources(this._lblVertical, "_lblVertical");
			this._lblVertical.Name = "_lblVertical";
			// 
			// _nudHorizontal
			// 
			resources.ApplyResources(this._nudHorizontal, "_nudHorizontal");
			this._nudHorizontal.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this._nudHorizontal.Name = "_nudHorizontal";
			this._nudHorizontal.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this._nudHorizontal.ValueChanged += new EventHandler(this._nudHorizontal_ValueChanged);
			// 
			// _lblHorizontal
			// 
			resources.ApplyResources(this._lblHorizontal, "_lblHorizontal");
			this._lblHorizontal.Name = "_lblHorizontal";
			// 
			// _gbArrangement1DimVertical
			// 
			this._gbArrangement1DimVertical.Controls.Add(this._gbPreview1DimVertical);
			this._gbArrangement1DimVertical.Controls.Add(this._rbFromBottom);
			this._gbArrangement1DimVertical.Controls.Add(this._rbFromTop);
			resources.ApplyResources(this._gbArrangement1DimVertical, "_gbArrangement1DimVertical");
			this._gbArrangement1DimVertical.Name = "_gbArrangement1DimVertical";
			this._gbArrangement1DimVertical.TabStop = false;
			// 
			// _gbPreview1DimVertical
			// 
			this._gbPreview1DimVertical.Controls.Add(this._lblPreview1DimVertical);
			resources.ApplyResources(this._gbPreview1DimVertical, "_gbPreview1DimVertical");
			this._gbPreview1DimVertical.Name = "_gbPreview1DimVertical";
			this._gbPreview1DimVertical.TabStop = false;
			// 
			// _lblPreview1DimVertical
			// 
			resources.ApplyResources(this._lblPreview1DimVertical, "_lblPreview1DimVertical");
			this._lblPreview1DimVertical.Name = "_lblPreview1DimVertical";
			// 
			// _rbFromBottom
			// 
			resources.ApplyResources(this._rbFromBottom, "_rbFromBottom");
			this._rbFromBottom.Name = "_rbFromBottom";
			this._rbFromBottom.TabStop = true;
			this._rbFromBottom.UseVisualStyleBackColor = true;
			this._rbFromBottom.CheckedChanged += new EventHandler(this._rbFromBottom_CheckedChanged);
			// 
			// _rbFromTop
			// 
			resources.ApplyResources(this._rbFromTop, "_rbFromTop");
			this._rbFromTop.Name = "_rbFromTop";
			this._rbFromTop.TabStop = true;
			this._rbFromTop.UseVisualStyleBackColor = true;
			this._rbFromTop.CheckedChanged += new EventHandler(this._rbFromTop_CheckedChanged);
			// 
			// _tabPageAdvanced
			// 
			this._tabPageAdvanced.Controls.Add(this._gbArrayAccess1Dim);
			this._tabPageAdvanced.Controls.Add(this._gbArrayAccess2Dim);
			resources.ApplyResources(this._tabPageAdvanced, "_tabPageAdvanced");
			this._tabPageAdvanced.Name = "_tabPageAdvanced";
			this._tabPageAdvanced.UseVisualStyleBackColor = true;
			// 
			// _gbArrayAccess1Dim
			// 
			this._gbArrayAccess1Dim.Controls.Add(this._nudIncrement);
			this._gbArrayAccess1Dim.Controls.Add(this._lblIncrement);
			this._gbArrayAccess1Dim.Controls.Add(this._nudInitialIndex);
			this._gbArrayAccess1Dim.Controls.Add(this._lblStartIndex);
			resources.ApplyResources(this._gbArrayAccess1Dim, "_gbArrayAccess1Dim");
			this._gbArrayAccess1Dim.Name = "_gbArrayAccess1Dim";
			this._gbArrayAccess1Dim.TabStop = false;
			// 
			// _nudIncrement
			// 
			resources.ApplyResources(this._nudIncrement, "_nudIncrement");
			this._nudIncrement.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this._nudIncrement.Name = "_nudIncrement";
			this._nudIncrement.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this._nudIncrement.ValueChanged += new EventHandler(this._nudIncrement_ValueChanged);
			// 
			// _lblIncrement
			// 
			resources.ApplyResources(this._lblIncrement, "_lblIncrement");
			this._lblIncrement.Name = "_lblIncrement";
			// 
			// _nudInitialIndex
			// 
			resources.ApplyResources(this._nudInitialIndex, "_nudInitialIndex");
			this._nudInitialIndex.Name = "_nudInitialIndex";
			this._nudInitialIndex.ValueChanged += new EventHandler(this._nudInitialIndex_ValueChanged);
			// 
			// _lblStartIndex
			// 
			resources.ApplyResources(this._lblStartIndex, "_lblStartIndex");
			this._lblStartIndex.Name = "_lblStartIndex";
			// 
			// _gbArrayAccess2Dim
			// 
			this._gbArrayAccess2Dim.Controls.Add(this._lbl2ndDimension);
			this._gbArrayAccess2Dim.Controls.Add(this._nudIncrement2ndDim);
			this._gbArrayAccess2Dim.Controls.Add(this._nudInitialIndex2ndDim);
			this._gbArrayAccess2Dim.Controls.Add(this._lblFirstDimension);
			this._gbArrayAccess2Dim.Controls.Add(this._nudIncrement1stDim);
			this._gbArrayAccess2Dim.Controls.Add(this._lblIncrement1stDim);
			this._gbArrayAccess2Dim.Controls.Add(this._nudInitialIndex1stDim);
			this._gbArrayAccess2Dim.Controls.Add(this._lblStartIndex1stDim);
			resources.ApplyResources(this._gbArrayAccess2Dim, "_gbArrayAccess2Dim");
			this._gbArrayAccess2Dim.Name = "_gbArrayAccess2Dim";
			this._gbArrayAccess2Dim.TabStop = false;
			// 
			// _lbl2ndDimension
			// 
			resources.ApplyResources(this._lbl2ndDimension, "_lbl2ndDimension");
			this._lbl2ndDimension.Name = "_lbl2ndDimension";
			// 
			// _nudIncrement2ndDim
			// 
			resources.ApplyResources(this._nudIncrement2ndDim, "_nudIncrement2ndDim");
			this._nudIncrement2ndDim.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this._nudIncrement2ndDim.Name = "_nudIncrement2ndDim";
			this._nudIncrement2ndDim.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this._nudIncrement2ndDim.ValueChanged += new EventHandler(this._nudIncrement2ndDim_ValueChanged);
			// 
			// _nudInitialIndex2ndDim
			// 
			resources.ApplyResources(this._nudInitialIndex2ndDim, "_nudInitialIndex2ndDim");
			this._nudInitialIndex2ndDim.Name = "_nudInitialIndex2ndDim";
			this._nudInitialIndex2ndDim.ValueChanged += new EventHandler(this._nudInitialIndex2ndDim_ValueChanged);
			// 
			// _lblFirstDimension
			// 
			resources.ApplyResources(this._lblFirstDimension, "_lblFirstDimension");
			this._lblFirstDimension.Name = "_lblFirstDimension";
			// 
			// _nudIncrement1stDim
			// 
			resources.ApplyResources(this._nudIncrement1stDim, "_nudIncrement1stDim");
			this._nudIncrement1stDim.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this._nudIncrement1stDim.Name = "_nudIncrement1stDim";
			this._nudIncrement1stDim.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this._nudIncrement1stDim.ValueChanged += new EventHandler(this._nudIncrement1stDim_ValueChanged);
			// 
			// _lblIncrement1stDim
			// 
			resources.ApplyResources(this._lblIncrement1stDim, "_lblIncrement1stDim");
			this._lblIncrement1stDim.Name = "_lblIncrement1stDim";
			// 
			// _nudInitialIndex1stDim
			// 
			resources.ApplyResources(this._nudInitialIndex1stDim, "_nudInitialIndex1stDim");
			this._nudInitialIndex1stDim.Name = "_nudInitialIndex1stDim";
			this._nudInitialIndex1stDim.ValueChanged += new EventHandler(this._nudInitialIndex1stDim_ValueChanged);
			// 
			// _lblStartIndex1stDim
			// 
			resources.ApplyResources(this._lblStartIndex1stDim, "_lblStartIndex1stDim");
			this._lblStartIndex1stDim.Name = "_lblStartIndex1stDim";
			// 
			// MultiplyElementDialog
			// 
			this.AcceptButton = this._btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this._btnCancel;
			this.Controls.Add(this._tabControlMain);
			this.Controls.Add(this._btnOk);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnReset);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MultiplyElementDialog";
			this.ShowInTaskbar = false;
			((ISupportInitialize)(this._errorProvider)).EndInit();
			this._tabControlMain.ResumeLayout(false);
			this._tabPageBasic.ResumeLayout(false);
			this._gbArrangement2Dim.ResumeLayout(false);
			this._gbArrangement2Dim.PerformLayout();
			this._gbOrientation.ResumeLayout(false);
			this._gbOrientation.PerformLayout();
			this._gbPreview2Dim.ResumeLayout(false);
			this._gbArrangement1DimHorizontal.ResumeLayout(false);
			this._gbArrangement1DimHorizontal.PerformLayout();
			this._gbPreview1DimHorizontal.ResumeLayout(false);
			this._gbOffset.ResumeLayout(false);
			this._gbOffset.PerformLayout();
			((ISupportInitialize)(this._nudVerticalOffset)).EndInit();
			((ISupportInitialize)(this._nudHorizontalOffset)).EndInit();
			this._gbTotalNumberOfElements.ResumeLayout(false);
			this._gbTotalNumberOfElements.PerformLayout();
			((ISupportInitialize)(this._nudVertical)).EndInit();
			((ISupportInitialize)(this._nudHorizontal)).EndInit();
			this._gbArrangement1DimVertical.ResumeLayout(false);
			this._gbArrangement1DimVertical.PerformLayout();
			this._gbPreview1DimVertical.ResumeLayout(false);
			this._tabPageAdvanced.ResumeLayout(false);
			this._gbArrayAccess1Dim.ResumeLayout(false);
			this._gbArrayAccess1Dim.PerformLayout();
			((ISupportInitialize)(this._nudIncrement)).EndInit();
			((ISupportInitialize)(this._nudInitialIndex)).EndInit();
			this._gbArrayAccess2Dim.ResumeLayout(false);
			this._gbArrayAccess2Dim.PerformLayout();
			((ISupportInitialize)(this._nudIncrement2ndDim)).EndInit();
			((ISupportInitialize)(this._nudInitialIndex2ndDim)).EndInit();
			((ISupportInitialize)(this._nudIncrement1stDim)).EndInit();
			((ISupportInitialize)(this._nudInitialIndex1stDim)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
