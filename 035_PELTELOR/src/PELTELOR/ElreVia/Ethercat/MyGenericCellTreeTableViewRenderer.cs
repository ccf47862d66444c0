/*
 * Draws and edits tree table cells whose value is a MyGenericCellData. The renderer writes the
 * cell's value as left-aligned text and picks the accessor by MyGenericCellDataType. The editor
 * copies the value into a TextBox or ComboBox when editing starts (SeedCellData) and writes the
 * control's content back when editing ends (SelectCellData). Each class is used through one static
 * instance, Generic and Silent, as SlaveSyncListModel does for its sync unit column.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectsWin;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// TreeTableViewRenderer for MyGenericCellData
    /// <seealso cref="MyGenericCellData"/>
    /// </summary>
    class MyGenericCellTreeTableViewRenderer : ITreeTableViewCellRenderer
    {
        /// <summary>
        /// Get the MyGenericCellTreeTableViewRenderer
        /// </summary>
        public static MyGenericCellTreeTableViewRenderer Generic
        {
            // One shared instance; the renderer has no instance fields, so any number of columns
            // can reuse it.
            get { return s_oRenderer; }
        }

        /// <summary>
        /// Get the ToolTipText from TreeTableViewRenderArgs
        /// </summary>
        /// <param name="args"><see cref="TreeTableViewRenderArgs"/></param>
        /// <returns>The ToolTipText</returns>
        public string GetToolTipText(TreeTableViewRenderArgs args)
        {
            // Starts empty, which is the result for null args or for a value that is not
            // MyGenericCellData.
            string stToolTipText = string.Empty;

            if (args != null)
            {
                MyGenericCellData myCellData = args.RenderValue as MyGenericCellData;
                if (myCellData != null)
                {
                    stToolTipText = myCellData.ToolTipText;
                    // A null or empty tooltip on the cell falls back to the view's own tooltip for
                    // the same bounds, row, column and node.
                    if (string.IsNullOrEmpty(stToolTipText))
                    {
                        stToolTipText = args.TreeTableView.GetToolTipText(args.RenderBounds, args.RowIndex, args.ColumnIndex, args.Node);
                    }
                }
            }

            return stToolTipText;
        }

        /// <summary>
        /// Render a MyGenericCellData
        /// </summary>
        /// <param name="args">The TreeTableViewRenderArgs</param>
        public void Render(TreeTableViewRenderArgs args)
        {
            // Each case moves the text right by this margin: X grows by 3 and Width shrinks by 3,
            // so the right edge stays where it was; bounds with X=10 and Width=100 give X=13 and
            // Width=97, with the right edge still at 110.
            const Int32 nHorizontalMargin = 3;
            String stValue = string.Empty;
            Rectangle renderRect;

            MyGenericCellData myGenericCellData = args.RenderValue as MyGenericCellData;
            // Every case draws with NoPrefix, so an '&' in a value is shown as itself rather than
            // underlining the next character as a mnemonic.
            switch (myGenericCellData.MyGenericCellDataType)
            {
                // Range32 and Real draw ToString of the value in the current culture's default
                // format.
                case MyGenericCellDataType.Range32:
                    //boundaries
                    renderRect = new Rectangle(args.RenderBounds.X + nHorizontalMargin, args.RenderBounds.Y, args.RenderBounds.Width - nHorizontalMargin, args.RenderBounds.Height);
                    //rendering of value
                    TextRenderer.DrawText(args.Graphics, myGenericCellData.GetRange32Value.ToString(), args.Font, renderRect, args.ForeColor, TextFormatFlags.Left | TextFormatFlags.NoPrefix);
                    break;

                case MyGenericCellDataType.FixedChoice:
                    //boundaries
                    renderRect = new Rectangle(args.RenderBounds.X + nHorizontalMargin, args.RenderBounds.Y, args.RenderBounds.Width - nHorizontalMargin, args.RenderBounds.Height);
                    //rendering of value
                    TextRenderer.DrawText(args.Graphics, myGenericCellData.GetFixedChoiceString, args.Font, renderRect, args.ForeColor, TextFormatFlags.Left | TextFormatFlags.NoPrefix);
                    break;

                case MyGenericCellDataType.Real:
                    //boundaries
                    renderRect = new Rectangle(args.RenderBounds.X + nHorizontalMargin, args.RenderBounds.Y, args.RenderBounds.Width - nHorizontalMargin, args.RenderBounds.Height);
                    //rendering of value
                    TextRenderer.DrawText(args.Graphics, myGenericCellData.GetRealValue.ToString(), args.Font, renderRect, args.ForeColor, TextFormatFlags.Left | TextFormatFlags.NoPrefix);
                    break;

                case MyGenericCellDataType.String:
                    //boundaries
                    renderRect = new Rectangle(args.RenderBounds.X + nHorizontalMargin, args.RenderBounds.Y, args.RenderBounds.Width - nHorizontalMargin, args.RenderBounds.Height);
                    //rendering of value
                    TextRenderer.DrawText(args.Graphics, myGenericCellData.GetStringValue, args.Font, renderRect, args.ForeColor, TextFormatFlags.Left | TextFormatFlags.NoPrefix);
                    break;
                // Decimal prefers ExtStringValue whenever it is not null, even when it is empty;
                // only a null ExtStringValue falls back to GetStrFromDecimal.
                case MyGenericCellDataType.Decimal:
                    //boundaries
                    renderRect = new Rectangle(args.RenderBounds.X + nHorizontalMargin, args.RenderBounds.Y, args.RenderBounds.Width - nHorizontalMargin, args.RenderBounds.Height);
                    // Check if we have to save the %s representation
                    if (myGenericCellData.ExtStringValue != null)
                    {
                        //rendering of value
                        TextRenderer.DrawText(args.Graphics, myGenericCellData.ExtStringValue, args.Font, renderRect, args.ForeColor, TextFormatFlags.Left | TextFormatFlags.NoPrefix);
                    }
                    else
                    {
                        //rendering of value
                        TextRenderer.DrawText(args.Graphics, myGenericCellData.GetStrFromDecimal, args.Font, renderRect, args.ForeColor, TextFormatFlags.Left | TextFormatFlags.NoPrefix);
                    }
                    break;

                // Undefined draws nothing.
                default:
                    break;
            }
        }

        #region members MILL msg2424
        /// <summary>
        /// Reference
        /// </summary>
        private static MyGenericCellTreeTableViewRenderer s_oRenderer = new MyGenericCellTreeTableViewRenderer();
        #endregion
    }

    /// <summary>
    /// TreeTableViewEditor for MyGenericCellData
    /// <seealso cref="MyGenericCellData"/>
    /// </summary>
    class MyGenericCellTreeTableViewEditor : ITreeTableViewCellEditor
    {
        /// <summary>
        /// Fills the editor control before editing starts; the control has to match the data type
        /// (a TextBox for Range32, Real, String and Decimal, a ComboBox for FixedChoice), and a
        /// mismatched control or a value that is not MyGenericCellData is left as it is.
        /// </summary>
        public void SeedCellData(TreeTableViewSeedEditorArgs args)
        {
            MyGenericCellData myCellData = args.SeedValue as MyGenericCellData;
            if (myCellData != null)
            {
                switch (myCellData.MyGenericCellDataType)
                {
                    case MyGenericCellDataType.Range32:
                        // Set the TextBox in the editor
                        TextBox textbox = args.Editor as TextBox;
                        if (textbox != null)
                        {
                            textbox.Text = myCellData.GetRange32Value.ToString();
                        }
                        break;
                    case MyGenericCellDataType.FixedChoice:

                        // Set the ComboBox in the editor
                        ComboBox combo = args.Editor as ComboBox;
                        // Items are added in FixedChoice order, so combo indices equal FixedChoice
                        // indices, which SelectCellData relies on when it copies SelectedIndex
                        // back; if the stored index is outside 0 to count-1, the loop selects
                        // nothing.
                        if (combo != null)
                        {
                            // Store all data from FixedChoice.DataItem
                            Int32 i = 0;
                            // Only the item matching the stored selection is selected in the loop.
                            foreach (FixedChoice.DataItem dataItem in myCellData.GetFixedChoice.Data)
                            {
                                combo.Items.Add(dataItem);
                                // Select the item whose index matches the stored selection.
                                if (i == myCellData.GetFixedChoice.SelectedIndex)
                                    combo.SelectedIndex = i;
                                i++;
                            }
                        }
                        break;
                    case MyGenericCellDataType.Decimal :
                    case MyGenericCellDataType.Real:
                    case MyGenericCellDataType.String:

                        // Set the TextBox in the editor
                        TextBox textbox2 = args.Editor as TextBox;
                        if (textbox2 != null)
                        {
                            // Decimal is seeded with its internal form, so the editing text can
                            // differ from what Render shows (ExtStringValue or GetStrFromDecimal).
                            if (myCellData.MyGenericCellDataType == MyGenericCellDataType.Decimal) // Get the internal representation of the decimal value
                                textbox2.Text = myCellData.GetStrFromInternalDecimal;
                            else  
                                textbox2.Text = myCellData.GetStringValue; // Get the common string value
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the edited content back into the same MyGenericCellData; exceptions thrown by the
        /// conversions propagate to the caller.
        /// </summary>
        public void SelectCellData(TreeTableViewEditorArgs args)
        {
            MyGenericCellData myCellData = args.EditValue as MyGenericCellData;
            if (myCellData != null)
            {
                switch (myCellData.MyGenericCellDataType)
                {
                    case MyGenericCellDataType.Range32:
                        // Set the TextBox in the editor
                        TextBox textbox = args.Editor as TextBox;
                        if (textbox != null)
                        {
                            // Convert.ToUInt32 parses with the current culture: "42" stores 42,
                            // "-1" throws OverflowException, and "abc" or an empty box throws
                            // FormatException.
                            myCellData.SetRange32Value = Convert.ToUInt32(textbox.Text);
                        }
                        break;

                    case MyGenericCellDataType.FixedChoice:
                        // Set the FixedChoice
                        ComboBox combo = args.Editor as ComboBox;
                        if (combo != null)
                        {
                            // Copied as is, so it is -1 when nothing is selected; valid indices
                            // line up with FixedChoice order because SeedCellData added the items
                            // in that order.
                            myCellData.GetFixedChoice.SelectedIndex = combo.SelectedIndex;
                        }
                        break;
                    case MyGenericCellDataType.Real:
                        // Set the TextBox in the editor
                        TextBox textbox2 = args.Editor as TextBox;
                        if (textbox2 != null)
                        {
                            myCellData.SetRealValue = Convert.ToDouble(textbox2.Text);
                        }
                        break;
                    case MyGenericCellDataType.Decimal:
                        // Set the TextBox in the editor
                        TextBox textbox3 = args.Editor as TextBox;
                        if (textbox3 != null)
                        {
                            // The raw text is passed to SetStrInternalDecimal, matching the
                            // internal form that SeedCellData put in the box.
                            myCellData.SetStrInternalDecimal = textbox3.Text;
                        }
                        break;
                    case MyGenericCellDataType.String:
                        // Set the TextBox in the editor
                        TextBox textbox4 = args.Editor as TextBox;
                        if (textbox4 != null)
                        {
                            myCellData.SetStringValue = textbox4.Text;
                        }
                        break;

                    default:
                        break;
                }
            }
        }
        #region members MILL msg2424

        /// <summary>
        /// Silent
        /// </summary>
        private static MyGenericCellTreeTableViewEditor s_oSilent = new MyGenericCellTreeTableViewEditor("Silent");
        #endregion

        /// <summary>
        /// Get this editor
        /// </summary>
        public static MyGenericCellTreeTableViewEditor Silent
        {
            // Single instance, built with the name "Silent"; SlaveSyncListModel's sync unit column
            // uses it.
            get { return s_oSilent; }
        }

        #region Constructors and Destructor
        /// <summary>
        /// Initialises a new instance of the MyGenericCellTreeTableViewEditor class.
        /// </summary>
        /// <param name="stName">Name</param>
        /// <remarks>
        /// This constructor is intentionally protected. Objects can only be
        /// created from within a derived class..
        /// </remarks>
        protected MyGenericCellTreeTableViewEditor(string stName)
        {
            name = stName;
        }
        #endregion

        #region Fields
        private string name = string.Empty;
        #endregion
    }
}
