/*
 * Draws and describes cells of the record-data parameter tree table through one shared renderer
 * instance. The renderer greys the value text of parameters that cannot be changed. It draws a
 * check box in place of text for bit parameters that have no enumerated values. It also gives
 * tooltip text: allowed or enumerated values for parameter nodes, and index and length for group
 * nodes. NeedsTooltip and GetStringRepresentation choose the same columns, so every cell that
 * reports a tooltip also gets text. ColumnConfig maps each logical column key to a display
 * position that depends on which columns are enabled.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ProfinetIO.VPanel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    internal class TooltipTreeTableViewRenderer : LabelTreeTableViewRenderer, ITreeTableViewRenderer2
    {
        /// <summary>
        /// The constructor is private, so this field is the only instance, and GetInstance hands it
        /// out.
        /// </summary>
        private static TooltipTreeTableViewRenderer s_renderer = new TooltipTreeTableViewRenderer();

        private TooltipTreeTableViewRenderer()
            : base(false)
        { }

        /// <summary>
        /// Only column 1 of a UsrPrmNode whose RecordDataRef is not Changeable gets a grey brush.
        /// Every other cell uses the base colour.
        /// </summary>
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            if (nColumnIndex == 1)
            {
                ITreeTableNode mnode = node.View.GetModelNode(node);
                if (mnode != null)
                {
                    ITreeTableNode tnode = node.View.GetModelNode(node);
                    if (tnode != null && tnode is UsrPrmNode)
                    {
                        UsrPrmNode parmnode = tnode as UsrPrmNode;
                        if (parmnode != null && !parmnode.RecordDataRef.Changeable)
                            return new SolidBrush(SystemColors.GrayText);
                    }
                }
            }

            return base.GetForeColorBrush(node, nColumnIndex);
        }

        /// <summary>
        /// A check box replaces the text only when all of these hold: the cell is column 1, the
        /// node is a UsrPrmNode, the DataRef type is Bit, and the GSD defines no enum values for
        /// it. Every other cell falls through to the base drawing.
        /// </summary>
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (nColumnIndex == 1)
            {
                ITreeTableNode mnode = node.View.GetModelNode(node);
                if (mnode != null)
                {
                    UsrPrmNode parmnode = mnode as UsrPrmNode;
                    if (parmnode != null)
                    {
                        DataRef dataref = DataRef.Create(parmnode.RecordDataRef);
                        if (dataref.DataType == PNDataType.Bit)
                        {
                            List<KeyValuePair<IConvertible, string>> valuelist = dataref.CreateEnumValues(parmnode.Gsd);
                            if (valuelist.Count == 0)
                            {
                                TreeTableView tblview = node.View;
                                if (tblview != null)
                                {
                                    // The box is drawn disabled when the whole view is read-only
                                    // or when the model says this cell cannot be edited.
                                    bool bDisabled = tblview.ReadOnly || !mnode.IsEditable(nColumnIndex);
                                    ValueEncoder encoder = new ValueEncoder(parmnode.RecordData.data);
                                    IConvertible value =  encoder.ReadNumber(dataref);
                                    // The bit is read from the record data through the DataRef,
                                    // and ToBoolean turns any nonzero value into a checked box.
                                    bool bvalue = value.ToBoolean(null);
                                    CheckBoxState state = CheckBoxState.UncheckedNormal;
                                    if (bvalue)
                                    {
                                        if (bDisabled)
                                            state = CheckBoxState.CheckedDisabled;
                                        else
                                            state = CheckBoxState.CheckedNormal;
                                    }
                                    else
                                    { 
                                        if (bDisabled)
                                            state = CheckBoxState.UncheckedDisabled;
                                        else
                                            state = CheckBoxState.UncheckedNormal;
                                    }
                                    
                                    Size checkBoxSize = CheckBoxRenderer.GetGlyphSize(g, state);
                                    Rectangle cellBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CELLAREA);

                                    // The glyph sits 2 pixels from the left edge and is centred
                                    // vertically. For example, a cell 20 pixels high with a
                                    // 13-pixel glyph puts the glyph 3 pixels below the top of the
                                    // cell.
                                    Point glyphLocation = new Point(cellBounds.Left + 2, cellBounds.Top + (cellBounds.Height - checkBoxSize.Height) / 2);
                                    CheckBoxRenderer.DrawCheckBox(g, glyphLocation, state);

                                    cellBounds.X += checkBoxSize.Width + 6;
                                    cellBounds.Width -= checkBoxSize.Width + 6;
                                    // Returning here skips base.DrawCell, so no label text is
                                    // drawn next to the check box.
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            base.DrawCell(node, nColumnIndex, g);
        }

        /// <summary>
        /// Parameter nodes always want a tooltip in columns 1, 2 and 8. In other columns they want
        /// one only if their Tooltip text is not empty. Group nodes want one only in column 0. A
        /// null node or any other node type gets none.
        /// </summary>
        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            if (node != null)
            {
                ITreeTableNode tnode = node.View.GetModelNode(node);
                if (tnode is UsrPrmNode)
                {
                    UsrPrmNode param = tnode as UsrPrmNode;
                    if (nColumnIndex == 1 || nColumnIndex == 2 || nColumnIndex == 8)
                        return true;
                    else
                        return !string.IsNullOrEmpty(param.Tooltip);
                }
                else if (tnode is UsrPrmGroupNode)
                {
                    UsrPrmGroupNode group = tnode as UsrPrmGroupNode;
                    if (nColumnIndex == 0)
                        return true;
                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Builds the tooltip text for the same cases that NeedsTooltip accepts. Any other node or
        /// column gets an empty string.
        /// </summary>
        public override string GetStringRepresentation(TreeTableViewNode node, int nModelColumnIndex)
        {
            if (node != null)
            {
                ITreeTableNode tnode = node.View.GetModelNode(node);
                if (tnode is UsrPrmNode)
                {
                    UsrPrmNode param = tnode as UsrPrmNode;
                    if (nModelColumnIndex == 1 || nModelColumnIndex == 2 || nModelColumnIndex == 8)
                    {
                        // Enumerated values are listed one per line as "key: text". The counter is
                        // raised before it is tested, so at most 11 lines are listed. "..."
                        // follows the 11th line even when no more entries remain.
                        if (param.EnumValues.Count > 0)
                        {
                            string txt = string.Empty;
                            int c = 0;
                            foreach (KeyValuePair<IConvertible, string> pair in param.EnumValues)
                            {
                                txt += string.Format("{0}: {1}\n", pair.Key, pair.Value);
                                if (++c > 10)
                                {
                                    txt += "...";
                                    break;
                                }
                            }
                            return txt;
                        }
                        else 
                            return param.GetAllowedValues();
                    }
                    else
                        return param.Tooltip;
                }
                else if (tnode is UsrPrmGroupNode)
                {
                    UsrPrmGroupNode group = tnode as UsrPrmGroupNode;
                    if (nModelColumnIndex == 0)
                        return string.Format("Index = {0}\nLength = {1} Bytes", group.RecordData.index, group.RecordData.length);
                    return string.Empty;
                }
                return string.Empty;
            }
            return string.Empty;
        }

        internal static ITreeTableViewRenderer GetInstance()
        {
            return s_renderer;
        }
    }

    /// <summary>
    /// Maps each column Key to its current display index. Enabled columns are numbered 0, 1, 2 and
    /// so on in enum order. Disabled columns map to int.MaxValue.
    /// </summary>
    public static class ColumnConfig
    {
        public enum Key
        {
            NAME = 0,
            VALUE,
            DATATYPE,
            INDEX,
            BYTEOFFSET,
            BITOFFSET,
            BITLENGTH,
            DEFAULT,
            ALLOWEDVALUE,
            DESCRIPTION
        }

        /// <summary>
        /// Both arrays are indexed by the integer value of Key. column holds the display index, and
        /// enableStates holds the on or off flag.
        /// </summary>
        static int[] column;
        static bool[] enableStates;

        /// <summary>
        /// These properties only read the current mapping. A disabled column returns int.MaxValue.
        /// </summary>
        public static int INDEX { get { return column[(int)ColumnConfig.Key.INDEX]; } }
        public static int NAME { get { return column[(int)ColumnConfig.Key.NAME]; } }
        public static int VALUE { get { return column[(int)ColumnConfig.Key.VALUE]; } }
        public static int DATATYPE { get { return column[(int)ColumnConfig.Key.DATATYPE]; } }
        public static int BYTEOFFSET { get { return column[(int)ColumnConfig.Key.BYTEOFFSET]; } }
        public static int BITOFFSET { get { return column[(int)ColumnConfig.Key.BITOFFSET]; } }
        public static int BITLENGTH { get { return column[(int)ColumnConfig.Key.BITLENGTH]; } }
        public static int DEFAULT { get { return column[(int)ColumnConfig.Key.DEFAULT]; } }
        public static int ALLOWEDVALUE { get { return column[(int)ColumnConfig.Key.ALLOWEDVALUE]; } }
        public static int DESCRIPTION { get { return column[(int)ColumnConfig.Key.DESCRIPTION]; } }

        /// <summary>
        /// Both arrays are sized to the number of keys. Each SetEnabledState call below changes a
        /// flag and so renumbers the columns. After the constructor, NAME, VALUE, DATATYPE,
        /// ALLOWEDVALUE and DESCRIPTION hold positions 0, 1, 2, 3 and 4, and all other keys hold
        /// int.MaxValue.
        /// </summary>
        static ColumnConfig()
        {
            column = new int[Enum.GetValues(typeof(ColumnConfig.Key)).Length];
            enableStates = new bool[Enum.GetValues(typeof(ColumnConfig.Key)).Length];

            SetEnabledState(ColumnConfig.Key.NAME, true);
            SetEnabledState(ColumnConfig.Key.VALUE, true);
            SetEnabledState(ColumnConfig.Key.DATATYPE, true);
            SetEnabledState(ColumnConfig.Key.ALLOWEDVALUE, true);
            SetEnabledState(ColumnConfig.Key.DESCRIPTION, true);
        }

        /// <summary>
        /// Walks the keys in enum order and hands the next consecutive index only to enabled keys.
        /// With only NAME and DATATYPE enabled, NAME gets 0, DATATYPE gets 1, and every other key
        /// gets int.MaxValue.
        /// </summary>
        private static void setColumnValues()
        {
            int i = 0;
            for (int j = 0; j < Enum.GetValues(typeof(ColumnConfig.Key)).Length; j++) 
                column[j] = (enableStates[j] ? i++ : int.MaxValue);
        }

        /// <summary>
        /// Renumbers only when the flag really changes, so setting a column to the state it already
        /// has does nothing.
        /// </summary>
        public static void SetEnabledState(Key columnName, bool state)
        {
            if (enableStates[(int)columnName] != state)
            {
                enableStates[(int)columnName] = state;
                setColumnValues();
            }
        }

        public static bool GetEnabledState(Key columnName)
        {
            return enableStates[(int)columnName];
        }
    }
}
