using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Adapter;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors
{
    /// <summary>
    /// Sets the editor control (represented by <see cref="SingleLineIECTextEditorControl"/>) for cells of type <see cref="String"/>
    /// in <see cref="TreeTableView"/>
    /// </summary>
    internal class SingleLineIECTextEditorControlTreeTableViewEditor : ProblemIndicatingTreeTableViewRenderer, ITreeTableViewEditor2
    {
        #region Fields

        private Int32 _iMinWidth;
        private IsRowActive _isRowActive;

        /// <summary>
        /// Size of the "..." marker area drawn at the right edge of active cells.
        /// </summary>
        private const Int32 PREVIEW_BUTTON_WIDTH = 23;
        private const Int32 PREVIEW_BUTTON_HEIGHT = 18;
        /// <summary>
        /// Back color of the input assistant button in the editing control.
        /// </summary>
        private static readonly Color BUTTON_BACK_COLOR = Color.FromArgb(212, 208, 200);

        private Int32 _iProjectHandle;
        private Guid _applObjectGuid;
        private IInputAssistantCategory[] _inputAssistantCategories;
        private IInputAssistantCategory[] _intelliSenseCategories;
        private IInputAssistantCategoriesProvider _inputAssistantCategoriesProvider;
        /// <summary>
        /// Index of the cell whose value selects categories from the provider. It is used only with
        /// the provider constructor.
        /// </summary>
        private Int32 _iDistinguishingColumn;

        /// <summary>
        /// The listener checking whether the underlying model will be modified.
        /// </summary>
        private IAlarmObjectEditorModelListener _alarmObjectEditorModelListener;

        /// <summary>
        /// The tree table model underlying the current view.
        /// </summary>
        private AbstractTreeTableModel _treeTableModel;
        #endregion
        #region Constructors
        
        /// <summary>
        /// Constructor for fixed input assistant categories
        /// </summary>
        /// <param name="iProjectHandle">editors project handle</param>
        /// <param name="inputAssistantCategories">controls input assistant categories</param>
        /// <param name="intelliSenseCategories">controls intelisense categories</param>
        /// <param name="iMinWidth">min width in pixedls of editor control</param>
        internal SingleLineIECTextEditorControlTreeTableViewEditor(Int32 iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intelliSenseCategories, Int32 iMinWidth, IsRowActive isRowActive, IAlarmObjectEditorModelListener alarmObjectEditorModelListener, AbstractTreeTableModel treeTableModel) : base(iMinWidth, false)
        {
            // The provider stays null, so BeginEdit uses only the categories given here or set by
            // UpdateIntellisenseCategories.
            _iProjectHandle = iProjectHandle;
            _applObjectGuid = applObjectGuid;
            _inputAssistantCategories = inputAssistantCategories;
            _intelliSenseCategories = intelliSenseCategories;
            _iMinWidth = iMinWidth;
            _isRowActive = isRowActive;
            _alarmObjectEditorModelListener = alarmObjectEditorModelListener;
            _treeTableModel = treeTableModel;
        }

        /// <summary>
        /// Constructoe for dynamic input assistant categories
        /// </summary>
        /// <param name="iProjectHandle">editors project handle</param>
        /// <param name="inputAssistantCategories">controls input assistant categories</param>
        /// <param name="intelliSenseCategories">controls intelisense categories</param>
        /// <param name="iMinWidth">min width in pixedls of editor control</param>
        /// <param name="inputAssistantProvider">gets dynamic input assistant categories</param>
        /// <param name="iDistinguishingColumn">positionof column that determines the input assistant provider</param>
        internal SingleLineIECTextEditorControlTreeTableViewEditor(Int32 iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intelliSenseCategories, Int32 iMinWidth, IsRowActive isRowActive, IInputAssistantCategoriesProvider inputAssistantCategoriesProvider, Int32 iDistinguishingColumn, IAlarmObjectEditorModelListener alarmObjectEditorModelListener, AbstractTreeTableModel treeTableModel)
            : base(iMinWidth, false)
        {
            _iProjectHandle = iProjectHandle;
            _applObjectGuid = applObjectGuid;
            _inputAssistantCategories = inputAssistantCategories;
            _intelliSenseCategories = intelliSenseCategories;
            _iMinWidth = iMinWidth;
            _isRowActive = isRowActive;
            _inputAssistantCategoriesProvider = inputAssistantCategoriesProvider;
            _iDistinguishingColumn = iDistinguishingColumn;
            _alarmObjectEditorModelListener = alarmObjectEditorModelListener;
            _treeTableModel = treeTableModel;
        }

        #endregion

        #region ITreeTableViewEditor2 Members
        
        /// <summary>
        /// Return a control that is used as editor.
        /// </summary>
        /// <param name="node">The node to edit.</param>
        /// <param name="nColumnIndex">The index of the column of the node to edit.</param>
        /// <param name="cImmediate">
        /// If editing is invoked by pressing a printable character, this parameter contains the character.
        /// Otherwise it is a null-character (\0).
        /// </param>
        /// <param name="bEditComplete">
        /// Defines if the edit command should be ended. The controller will set this variable
        /// by calling AcceptEdit() or CancelEdit() later.
        /// </param>
        /// <returns>The editor control. Returns null if editing cannot be done without displaying a dialog box.</returns>
        public Control BeginEdit(TreeTableViewNode node, Int32 nColumnIndex, char cImmediate, ref Boolean bEditComplete)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            if (_inputAssistantCategoriesProvider != null)
            {
                // The distinguishing cell's value selects the categories. A null result keeps the
                // previous ones. A non-null result replaces them for later edits too.
                Object dependingCellValue = node.CellValues[_iDistinguishingColumn];

                IInputAssistantCategory[] inputAssistantCategories = _inputAssistantCategoriesProvider.GetCategories(dependingCellValue);

                if (inputAssistantCategories != null)
                {
                    _inputAssistantCategories = inputAssistantCategories;
                }
            }

            Rectangle scrolledCellBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellContent);

            Object value = node.CellValues[nColumnIndex];

            // Grows the control 4 pixels upward while keeping the bottom edge in place.
            scrolledCellBounds.Y -= 4;
            scrolledCellBounds.Height += 4;

            // A new control is created for every edit and is returned to the caller.
            SingleLineIECTextEditorControl singleLineIECTextEditorControl = new SingleLineIECTextEditorControl();
            singleLineIECTextEditorControl.InitializeIntellisense(_iProjectHandle, _applObjectGuid, _inputAssistantCategories, _intelliSenseCategories, _alarmObjectEditorModelListener, _treeTableModel);
            singleLineIECTextEditorControl.Bounds = scrolledCellBounds;
            singleLineIECTextEditorControl.BackColor = view.BackColor;
            singleLineIECTextEditorControl.LaunchInputAssistantButton.BackColor = BUTTON_BACK_COLOR;

            String stValue = String.Empty;

            if (value != null)
            {
                IDetailAdapter detailAdapter = value as IDetailAdapter;

                // Plain values show their ToString text. An adapter shows Details only when it is
                // complete; otherwise editing starts empty.
                if (detailAdapter == null)
                {
                    stValue = value.ToString();
                }
                else
                {
                    if (!detailAdapter.Incomplete)
                    {
                        stValue = detailAdapter.Details;
                    }
                }
            }

            bool bHasText = true;
            // With empty content, the character that started editing becomes the text. bHasText
            // false puts the cursor after it instead of selecting it, so the next keystroke
            // appends.
            if (String.IsNullOrEmpty(stValue))
            {
                if ('\0' != cImmediate)
                {
                    stValue = new string(cImmediate, 1);
                }
                bHasText = false;
            }

            singleLineIECTextEditorControl.Text = stValue;
            
            // Text area inset by 2 pixels, leaving 30 pixels on the right for the button. For
            // example, a 200x24 control gives a 170x22 area at (2,2).
            Rectangle scrolledTextBounds = new Rectangle(2, 2, scrolledCellBounds.Width - 30, scrolledCellBounds.Height - 2);
            singleLineIECTextEditorControl.SetIECTextEditorBounds(scrolledTextBounds);

            // Existing text is selected so typing replaces it.
            if (bHasText)
            {
                singleLineIECTextEditorControl.SelectAll();
            }
            else
            {
                singleLineIECTextEditorControl.SetCursorToEnd();
            }

            return singleLineIECTextEditorControl;
        }

        /// <summary>
        /// Accept the content of an editor control into a node
        /// </summary>
        /// <param name="node">The node to edit.</param>
        /// <param name="control">The editor control.</param>
        /// <returns></returns>
        public Object AcceptEdit(TreeTableViewNode node, Control control)
        {
            Object objValue = null;

            // Any other control type yields null.
            if (control is SingleLineIECTextEditorControl)
            {
                objValue = ((SingleLineIECTextEditorControl) control).Text;
            }
            
            return objValue;
        }
        
        /// <summary>
        /// Nothing
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nColumnIndex"></param>
        public Boolean OneClickEdit(TreeTableViewNode node, Int32 nColumnIndex)
        {
            // Editing never starts on a single click.
            return false;
        }

        /// <summary>
        /// Sets the selection range in the editor control
        /// </summary>
        /// <param name="lPostitionOffset">encoded selection range</param>
        /// <param name="control">editor control</param>
        public void SetPositionOffset(Int64 lPositionOffset, Control control)
        {
            Int32 iSelectionStart;
            Int32 iSelectionLength;

            // Inverse of GetPositionOffset; start and length are packed into one Int64 by
            // ControlPositionHelper. The cast throws for any other control type.
            ControlPositionHelper.SplitPosition(lPositionOffset, out iSelectionStart, out iSelectionLength);
            ((SingleLineIECTextEditorControl) control).Select(iSelectionStart, iSelectionLength);
        }

        /// <summary>
        /// Encodes the selection range in the editor control
        /// </summary>
        /// <param name="control">editor control</param>
        /// <returns>encoded selection range</returns>
        public Int64 GetPositionOffset(Control control)
        {
            SingleLineIECTextEditorControl singleLineIECTextEditorControl = (SingleLineIECTextEditorControl) control;
            Int32 iSelectionStart = singleLineIECTextEditorControl.SelectionStart;
            Int32 iSelectionLength = singleLineIECTextEditorControl.SelectionLength;

            return ControlPositionHelper.CombinePosition(iSelectionStart, iSelectionLength);
        }

        /// <summary>
        /// Sets the input assistant and intelliSense categories on this editor.
        /// </summary>
        /// <param name="inputAssistantCategories">The input assistant categories to be set.</param>
        /// <param name="intelliSenseCategories">The intelliSense categories to set.</param>
        public void UpdateIntellisenseCategories(IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intelliSenseCategories)
        {
            System.Diagnostics.Debug.Assert(inputAssistantCategories != null, "inputAssistantCategories != null");
            System.Diagnostics.Debug.Assert(intelliSenseCategories != null, "intelliSenseCategories != null");

            _inputAssistantCategories = inputAssistantCategories;
            _intelliSenseCategories = intelliSenseCategories;
        }

        /// <summary>
        /// Returns the preferred width of the node.
        /// </summary>
        /// <param name="node">The node to ask for preferred width.</param>
        /// <param name="nColumnIndex">The index of the column the node is located in.</param>
        /// <param name="g">A <see cref="Graphics"/> object associated with the view.</param>
        /// <returns></returns>
        public override Int32 GetPreferredWidth(TreeTableViewNode node, Int32 nColumnIndex, Graphics g)
        {
            Int32 iPreferredWidth = _iMinWidth;

            if (node != null)
            {
                // A stored column width takes precedence over measuring the text.
                if (IsStoredColumnWidthAvailable(node, nColumnIndex))
                {
                    return base.GetPreferredWidth(node, nColumnIndex, g);
                }

                String stText = node.CellValues[nColumnIndex] as String;

                if (String.IsNullOrEmpty(stText))
                {
                    // Empty text uses the minimum width unless that width is negative.
                    if (_iMinWidth >= 0)
                        return _iMinWidth;
                }

                TreeTableView view = node.View;
                if (view != null)
                {
                    GetStringFormat(view, nColumnIndex);
                    using (Font font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
                    {
                        // Adds 2 pixels to the measured width. Math.Max then keeps the result at
                        // least _iMinWidth; for example, text 150 wide with a minimum of 120 gives 150.
                        Int32 iTextWidth = TextRenderer.MeasureText(stText, font).Width + 2;
                        iPreferredWidth = Math.Max(_iMinWidth, iTextWidth);
                    }

                }
            }

            return iPreferredWidth;
        }

        /// <summary>
        /// Paints the given node
        /// </summary>
        /// <param name="node">The node to paint.</param>
        /// <param name="nColumnIndex">The index of the column <paramref name="node"/> is located in.</param>
        /// <param name="g">A <see cref="Graphics"/> object associated with the view.</param>
        public override void DrawCell(TreeTableViewNode node, Int32 nColumnIndex, Graphics g)
        {
            // Base draws the cell first, and the "..." marker is drawn on top. This call comes
            // before the null checks below.
            base.DrawCell(node, nColumnIndex, g);

            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            if (g == null)
            {
                throw new ArgumentNullException("g");
            }

            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            // Only rows the delegate reports as active get the marker. Without a delegate, no row
            // does.
            if (_isRowActive != null && true == _isRowActive(node))
            {
                Rectangle scrolledCellBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellContent);

                SolidBrush b = new SolidBrush(Color.LightGray);
                Pen pen = new Pen(b);
                Rectangle reImageRect = new Rectangle();
                // Box 14x11 pixels, 21 pixels in from the right edge and 2 below the top. For
                // example, a cell spanning x 100 to 300 puts it at x 279.
                reImageRect.X = scrolledCellBounds.X + scrolledCellBounds.Width - 21;
                reImageRect.Y = scrolledCellBounds.Y + 2;
                reImageRect.Width = PREVIEW_BUTTON_WIDTH - 9;
                reImageRect.Height = PREVIEW_BUTTON_HEIGHT - 7;
                g.DrawRectangle(pen, reImageRect);

                Rectangle reStringRect = new Rectangle();
                // Text rectangle 22x14, starting 20 pixels in from the right edge (23 minus 3).
                reStringRect.X = scrolledCellBounds.X + scrolledCellBounds.Width - PREVIEW_BUTTON_WIDTH + 3;
                reStringRect.Y = scrolledCellBounds.Y;
                reStringRect.Width = PREVIEW_BUTTON_WIDTH - 1;
                reStringRect.Height = PREVIEW_BUTTON_HEIGHT - 4;
                g.DrawString("...", view.Font, b, reStringRect);
            }
        }

        #endregion

        #region IProblemIndicatingRenderer implementation
        
        /// <summary>
        /// Always returns false
        /// </summary>
        /// <param name="node">tree table view node</param>
        /// <param name="nColumnIndex">column index</param>
        /// <returns><c>false</c></returns>
        protected override Boolean ExistsProblem(TreeTableViewNode node, Int32 nColumnIndex)
        {
            // No cell drawn by this editor reports a problem.
            return false;
        }

        #endregion
    }
}
