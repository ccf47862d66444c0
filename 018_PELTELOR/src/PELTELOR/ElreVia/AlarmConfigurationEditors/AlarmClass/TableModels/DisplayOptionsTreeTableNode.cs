/*
 * Represents one row of the display options table for a single alarm state. It turns the row's
 * IDisplayOptions into cell values for each column: the state's name, a ColorFont, the two colors,
 * a bitmap ID and the transparent flag. It also decides which cells can be edited. The display
 * options may be null, in which case cells show defaults or empty strings and the two transparency
 * columns are read-only. The transparent flag is editable only when a bitmap is set, and the
 * transparent color only when a bitmap is set and the flag is on. Edits are passed to the owning
 * model instead of being stored here.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels
{
    //ITreeTableNode implementation
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "Several nodes of the underlying tree table model store a reference to an instance of this type. Thus the node is not the only node responsible for the underlying object as it is suggested by the suffix standard.")]
    internal sealed class DisplayOptionsTreeTableNode : AlarmObjectTreeTableNode, ITreeTableNode
    {
        private AlarmState _state;
        private IDisplayOptions _displayOptions;
        private DisplayOptionsTreeTableModel _owningModel;
        /// <summary>
        /// Chooses which wording Utils.GetAlarmStateName uses for the state name in the first
        /// column.
        /// </summary>
        private readonly bool _bAckInsteadOfConfirm;

        internal DisplayOptionsTreeTableNode(IDisplayOptions displayOptions, AlarmState state, DisplayOptionsTreeTableModel owningModel, bool bAckInsteadOfConfirm)
        {
            _displayOptions = displayOptions;
            _state = state;
            _owningModel = owningModel;
            _bAckInsteadOfConfirm = bAckInsteadOfConfirm;
        }

        internal AlarmState State
        {
            get
            {
                return _state;
            }
        }

        /// <summary>
        /// Merge in the owning model replaces this reference without raising a change event.
        /// </summary>
        internal IDisplayOptions DisplayOptions
        {
            get
            {
                return _displayOptions;
            }
            set
            {
                _displayOptions = value;
            }
        }

        /// <summary>
        /// Copies bold, italic, underline and strikeout one at a time and ignores any other flags;
        /// for example, Bold|Underline gives FontStyle.Bold|FontStyle.Underline.
        /// </summary>
        private FontStyle ConvertFontStyleFlags(FontStyleFlags eFontStyleFlags)
        {
            FontStyle retVal = FontStyle.Regular;
            if (0 != (eFontStyleFlags & FontStyleFlags.Bold))
            {
                retVal |= FontStyle.Bold;
            }
            if (0 != (eFontStyleFlags & FontStyleFlags.Italic))
            {
                retVal |= FontStyle.Italic;
            }
            if (0 != (eFontStyleFlags & FontStyleFlags.Underline))
            {
                retVal |= FontStyle.Underline;
            }
            if (0 != (eFontStyleFlags & FontStyleFlags.Strikeout))
            {
                retVal |= FontStyle.Strikeout;
            }
            return retVal;
        }

        #region ITreeTableNode Members

        /// <param name="node">the node whose index to get</param>
        /// <returns>the index of {@code node} among the children of the model's sentinel; -1 if it is not one of them</returns>
        public int GetIndex(ITreeTableNode node)
        {
            // Rows are root nodes, so the index is looked up in the owning model's sentinel.
            return _owningModel.Sentinel.GetIndex(node);
        }

        /// <param name="nColumnIndex">the column index whose data to retrieve</param>
        /// <returns>contents of the column</returns>
        public object GetValue(int nColumnIndex)
        {
            // The empty string stays the value for cells that have nothing set, such as a missing
            // background color, and the color renderer then draws nothing.
            object retVal = String.Empty;
            switch (nColumnIndex)
            {
                case DisplayOptionsTableColumns.COLIDX_STATE:
                    retVal = AlarmConfigurationEditors.Common.Utils.GetAlarmStateName(_state, _bAckInsteadOfConfirm);
                    break;
                case DisplayOptionsTableColumns.COLIDX_FONT:
                    // The ColorFont holds a null font when no font name is set, and a black color
                    // when there are no display options at all.
                    Font tmpFont = null;
                    Color tmpFontColor = Color.Black;
                    if (null != _displayOptions)
                    {
                        if (null != _displayOptions.FontName)
                        {
                            // The stored font size is in pixels and is converted to points before
                            // the Font is created; a new Font object is built on each call.
                            float iPointSize = AlarmConfigurationEditors.Common.Utils.FontSizePx2Pt(_displayOptions.FontSize);
                            FontStyle fs = ConvertFontStyleFlags(_displayOptions.Style);
                            tmpFont = new Font(_displayOptions.FontName, iPointSize, fs);
                        }
                        tmpFontColor = _displayOptions.FontColor;
                    }
                    retVal = new ColorFont(tmpFontColor, tmpFont);
                    break;
                case DisplayOptionsTableColumns.COLIDX_BACKGROUND_COLOR:
                    if (null != _displayOptions)
                    {
                        INullableColor col = _displayOptions.BackgroundColor;
                        // A null nullable color leaves the cell as an empty string rather than a
                        // Color.
                        if (null != col)
                        {
                            retVal = col.Color;
                        }
                    }
                    break;
                case DisplayOptionsTableColumns.COLIDX_BITMAP:
                    if (null != _displayOptions && null != _displayOptions.BitmapID)
                    {
                        retVal = _displayOptions.BitmapID;
                    }
                    break;
                case DisplayOptionsTableColumns.COLIDX_TRANSPARENT:
                    if (null != _displayOptions)
                    {
                        retVal = _displayOptions.Transparent;
                    }
                    break;
                case DisplayOptionsTableColumns.COLIDX_TRANSPARENT_COLOR:
                    if (null != _displayOptions)
                    {
                        INullableColor col = _displayOptions.TransparentColor;
                        if (null != col)
                        {
                            retVal = col.Color;
                        }
                    }
                    break;
            }

            return retVal;
        }

        public bool IsEditable(int nColumnIndex)
        {
            // Any other column index is read-only.
            bool bRetVal = false;
            switch (nColumnIndex)
            {
                case DisplayOptionsTableColumns.COLIDX_STATE:
                    bRetVal = false;
                    break;
                case DisplayOptionsTableColumns.COLIDX_FONT:
                    bRetVal = true;
                    break;
                case DisplayOptionsTableColumns.COLIDX_BACKGROUND_COLOR:
                    bRetVal = true;
                    break;
                case DisplayOptionsTableColumns.COLIDX_BITMAP:
                    bRetVal = true;
                    break;
                case DisplayOptionsTableColumns.COLIDX_TRANSPARENT:
                    if (null != _displayOptions)
                    {
                        // Transparency only makes sense for a bitmap, so the flag can be edited
                        // only once a bitmap ID is set.
                        bRetVal = !String.IsNullOrEmpty(_displayOptions.BitmapID);
                    }
                    break;
                case DisplayOptionsTableColumns.COLIDX_TRANSPARENT_COLOR:
                    if (null != _displayOptions)
                    {
                        // The transparent color also requires the transparent flag to be on, so
                        // turning the flag off locks this cell again.
                        bRetVal = !String.IsNullOrEmpty(_displayOptions.BitmapID) && _displayOptions.Transparent;
                    }
                    break;
            }
            return bRetVal;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // When the node is not under the sentinel, the row index passed on is -1.
            int iRow = GetIndex(this);
            _owningModel.RaiseDisplayOptionsChanged(this, iRow, nColumnIndex, value);
        }

        #endregion

    }
}
