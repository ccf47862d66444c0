/*
 * Edits cells holding GenericCellTreeTableViewCellData, choosing the in-cell control by the data's
 * Type. FixedChoice data gets a drop-down list, and Range32 data gets a TextBox. Each control's
 * Tag keeps the original data, which AcceptEdit needs to rebuild a new data object from the edited
 * control. For invalid Range32 text the instance's silent flag decides between trimming the text
 * and throwing Range32CellOutOfRangeException. Two shared instances, Silent and Prompt, cover both
 * behaviors.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
    public class GenericCellTreeTableViewEditor : ITreeTableViewEditor
    {
        private static readonly ITreeTableViewEditor s_silent = new GenericCellTreeTableViewEditor(true);
        private static readonly ITreeTableViewEditor s_prompt = new GenericCellTreeTableViewEditor(false);
        /// <summary>
        /// True: out-of-range Range32 text is replaced by Trim's result. False: it raises
        /// Range32CellOutOfRangeException.
        /// </summary>
        private readonly bool _bSilent;


        #region CTor(s)

        public GenericCellTreeTableViewEditor(bool bSilent)
        {
            _bSilent = bSilent;
        }

        #endregion

        #region ITreeTableViewEditor Members

        public Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            ITreeTableView view = node.View;

            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            GenericCellTreeTableViewCellData data = node.CellValues[nColumnIndex] as GenericCellTreeTableViewCellData;

            // Any other cell value is rejected before a control is built.
            if (data == null)
                throw new ArgumentException("The node does not contain GenericCellTreeTableViewCellData.");

            // The Type and the concrete class must agree; if the cast fails or the Type matches
            // neither branch, BeginEdit returns null.
            if (data.Type == GenericCellDataType.FixedChoice)
            {
                FixedChoiceCellTreeTableViewCellData fixedChoiceData = data as FixedChoiceCellTreeTableViewCellData;

                if (fixedChoiceData != null)
                {
                    // DropDownList allows only the given items. Sorted = false keeps combo indexes
                    // equal to positions in fixedChoiceData.Items, so SelectedIndex maps straight
                    // back.
                    ComboBox combo = new ComboBox
                    {
                        BackColor = view.BackColor,
                        Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel),
                        DropDownStyle = ComboBoxStyle.DropDownList,
                        Font = view.Font,
                        ForeColor = view.ForeColor,
                        IntegralHeight = true,
                        Sorted = false,
                    };

                    foreach (object item in fixedChoiceData.Items)
                        combo.Items.Add(item.ToString());

                    combo.SelectedIndex = fixedChoiceData.Selection;
                    // We need the data to convert the selection
                    combo.Tag = fixedChoiceData;

                    return combo;
                }
            }

            if (data.Type == GenericCellDataType.Range32)
            {
                Range32CellTreeTableViewCellData range32Data = data as Range32CellTreeTableViewCellData;

                if (range32Data != null)
                {
                    HorizontalAlignment ha = view.Columns2[nColumnIndex].TextAlign;

                    TextBox textControl = new TextBox
                    {
                        BackColor = view.BackColor,
                        BorderStyle = BorderStyle.FixedSingle,
                        Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel),
                        Font = view.Font,
                        ForeColor = view.ForeColor,
                        Text = cImmediate == '\0' ? ConvertToString(range32Data) : cImmediate.ToString(),
                        TextAlign = ha,
                        // We need the data to validate the text
                        Tag = range32Data,
                    };

                    if (cImmediate == '\0')
                        textControl.SelectAll();
                    else
                        textControl.Select(1, 0);
                    return textControl;
                }
            }

            return null;
        }


        public object AcceptEdit(ITreeTableViewNode node, Control control)
        {
            // The control must come from this editor's BeginEdit, whose Tag holds the original
            // cell data; any other Tag makes this cast fail.
            GenericCellTreeTableViewCellData data = (GenericCellTreeTableViewCellData)control.Tag;

            if (data.Type == GenericCellDataType.FixedChoice)
            {
                FixedChoiceCellTreeTableViewCellData fixedChoiceData = data as FixedChoiceCellTreeTableViewCellData;

                if (fixedChoiceData != null)
                {
                    ComboBox combo = (ComboBox)control;
                    // A new data object is returned with the chosen index and the same item list,
                    // leaving the original data unchanged.
                    return new FixedChoiceCellTreeTableViewCellData(combo.SelectedIndex, fixedChoiceData.Items);
                }
            }
            else if (data.Type == GenericCellDataType.Range32)
            {
                Range32CellTreeTableViewCellData range32Data = data as Range32CellTreeTableViewCellData;

                if (range32Data != null)
                {
                    TextBox textControl = (TextBox)control;
                    string text = textControl.Text;

                    // Validation uses the limits of the original data, which are also copied into
                    // the returned object.
                    if (! range32Data.Validate(text))
                    {
                        if (_bSilent)
                            text = range32Data.Trim(text);
                        else
                            throw new Range32CellOutOfRangeException(text, range32Data.Min, range32Data.Max);
                    }

                    // The result copies Min, Max, Signed and Converter unchanged; only the text
                    // may differ from the original.
                    return new Range32CellTreeTableViewCellData(text, range32Data.Min, range32Data.Max, range32Data.Signed, range32Data.Converter);
                }
            }

            return null;
        }


        public bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        #endregion


        protected string ConvertToString(object value)
        {
            GenericCellTreeTableViewCellData data = value as GenericCellTreeTableViewCellData;

            // Values that are not generic cell data show as an empty string.
            if (data == null)
                return string.Empty;

            return data.ToString();
        }


        /// <summary>
        /// Shared editor that trims out-of-range Range32 input instead of throwing.
        /// </summary>
        public static ITreeTableViewEditor Silent
        {
            get { return s_silent; }
        }

        /// <summary>
        /// Shared editor that throws Range32CellOutOfRangeException for out-of-range Range32 input.
        /// </summary>
        public static ITreeTableViewEditor Prompt
        {
            get { return s_prompt; }
        }
    }
}
