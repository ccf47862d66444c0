/*
 * Handles undoable edits to the font and bitmap display options of one alarm state, as shown in a
 * display-options tree-table node. The abstract base records the node, its alarm state and an
 * editor position when it is built. Each subclass reads the old values from the stored alarm class
 * object, takes the new values from the edited value, and sets _bUndoRedoPossible only when that
 * value is usable. Undo and Redo then write the same values into the node's options and the stored
 * options, raise a change on the DisplayOptionsTreeTableModel, and return the editor position.
 * Both option accessors create and attach empty display options when none exist, so a constructor
 * can already add options to the object being modified.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.DisplayOptions
{
    /// <summary>
    /// Shared state for display-option edits on one tree-table node; subclasses supply the old/new
    /// values and the IUndoableAction members.
    /// </summary>
    internal abstract class AbstractDisplayOptionsTreeTableNodeAction : AbstractAction
    {
        #region fields
        // fields
        protected DisplayOptionsTreeTableNode _node;
        /// <summary>
        /// Row and column of the edited cell; in this class they only feed the editor position
        /// calculation.
        /// </summary>
        protected int _iRow;
        protected int _iCol;

        /// <summary>
        /// Copied from the node at construction, so later changes to node.State do not change which
        /// state's display options this action edits.
        /// </summary>
        protected AlarmState _state;

        /// <summary>
        /// Starts false in the constructor below; a subclass sets it only after accepting the
        /// edited value, and Undo/Redo do nothing but return the position while it is false.
        /// </summary>
        protected bool _bUndoRedoPossible;
        protected EditorPosition _editorPosition;
        #endregion fields

        protected AbstractDisplayOptionsTreeTableNodeAction(DisplayOptionsTreeTableNode node, int iRow, int iCol, object value, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener)
            : base(alarmClassObjectModel, alarmClassObjectEditorModelListener)
        {
            _node = node;
            _iRow = iRow;
            _iCol = iCol;
            _state = node.State;

            _bUndoRedoPossible = false;
            // The column is narrowed to a byte for the calculator, e.g. column 2 becomes (byte)2.
            // The result is computed once and returned by every Undo and Redo.
            _editorPosition = APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.DISPLAYOPTIONS, iRow, (byte)iCol);
        }

        /// <summary>
        /// Display options of the stored alarm class object for _state, created on first access if
        /// missing.
        /// </summary>
        protected IDisplayOptions DisplayOptionsToStore
        {
            get
            {
                IDisplayOptions displayOptions = _alarmClassObjectModel.AlarmClassObjectToModify.GetDisplayOptions(_state);
                if (displayOptions == null)
                {
                    // Creating and setting the options here means that merely reading old values
                    // (as the subclass constructors do) adds an empty display-options entry for
                    // this state.
                    displayOptions = APEnvironment.CreateDisplayOptions();
                    _alarmClassObjectModel.AlarmClassObjectToModify.SetDisplayOptions(_state, displayOptions);
                }
                return displayOptions;
            }
        }

        /// <summary>
        /// Same lazy creation as DisplayOptionsToStore, but for the options held by the tree-table
        /// node.
        /// </summary>
        protected IDisplayOptions DisplayOptionsInNode
        {
            get
            {
                IDisplayOptions displayOptions = _node.DisplayOptions;
                if (displayOptions == null)
                {
                    displayOptions = APEnvironment.CreateDisplayOptions();
                    _node.DisplayOptions = displayOptions;
                }
                return displayOptions;
            }
        }
    }


    #region class ChangeFontTreeTableNodeAction
    /// <summary>
    /// Changes font name, size, style flags and colour together, so one undo step restores all
    /// four.
    /// </summary>
    internal sealed class ChangeFontTreeTableNodeAction : AbstractDisplayOptionsTreeTableNodeAction, IUndoableAction
    {
        #region fields
        // fields
        private string _stOldFontName;
        private float _fOldFontSize;
        private FontStyleFlags _oldFontStyleFlags;
        private Color _oldFontColor;

        private string _stNewFontName;
        private float _fNewFontSize;
        private FontStyleFlags _newFontStyleFlags;
        private Color _newFontColor;
        #endregion fields

        internal ChangeFontTreeTableNodeAction(DisplayOptionsTreeTableNode node, int iRow, int iCol, object value, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener) : base(node, iRow, iCol, value, alarmClassObjectModel, alarmClassObjectEditorModelListener)
        {
            // The assert only fires in debug builds; in release any other value type falls through
            // with the flag left false.
            Debug.Assert((value == null) || (value is ColorFont));
            if (value == null)
            {
                // A null value means reset: no font name, size 0, no style flags and black colour.
                _stNewFontName = null;
                _fNewFontSize = 0;
                _newFontStyleFlags = 0;
                _newFontColor = Color.Black;
                _bUndoRedoPossible = true;
            }
            else if (value is ColorFont)
            {
                ColorFont colorFont = (ColorFont)value;
                // A ColorFont without a Font is ignored; the flag stays false and the action has
                // no effect.
                if (colorFont.Font != null)
                {
                    Font font = colorFont.Font;
                    _stNewFontName = font.Name;
                    // Sizes given in points are converted to pixels through FontSizePt2Px; any
                    // other unit is stored unchanged, so the stored size is in pixels when the
                    // font was in points.
                    if (font.Unit == GraphicsUnit.Point)
                    {
                        _fNewFontSize = AlarmConfigurationEditors.Common.Utils.FontSizePt2Px(font.Size);
                    }
                    else
                    {
                        _fNewFontSize = font.Size;
                    }
                    _newFontStyleFlags = GetFontFlags(font);
                    _newFontColor = colorFont.Color;
                    _bUndoRedoPossible = true;
                }
            }

            // Old values are captured only for accepted edits, because DisplayOptionsToStore
            // creates options as a side effect.
            if (_bUndoRedoPossible)
            {
                IDisplayOptions displayOptionsToStore = DisplayOptionsToStore;
                _stOldFontName = displayOptionsToStore.FontName;
                _fOldFontSize = displayOptionsToStore.FontSize;
                _oldFontStyleFlags = displayOptionsToStore.Style;
                _oldFontColor = displayOptionsToStore.FontColor;
            }
        }

        #region interface IUndoableAction
        #region properties
        // properties
        public string Description
        {
            get
            {
                return String.Format(Strings.ChangeFontTreeTableNodeAction_Description, _stOldFontName, _stNewFontName);
            }
        }
        #endregion properties

        #region methods
        // methods
        public object Undo()
        {
            // Writes the four old values into both copies, then raises one change event for the
            // node; the order of the writes does not matter since nothing reads them in between.
            if (_bUndoRedoPossible)
            {
                IDisplayOptions displayOptionsInNode = DisplayOptionsInNode;
                IDisplayOptions displayOptionsToStore = DisplayOptionsToStore;

                displayOptionsInNode.FontName = _stOldFontName;
                displayOptionsToStore.FontName = _stOldFontName;

                displayOptionsInNode.FontSize = _fOldFontSize;
                displayOptionsToStore.FontSize = _fOldFontSize;

                displayOptionsInNode.Style = _oldFontStyleFlags;
                displayOptionsToStore.Style = _oldFontStyleFlags;

                displayOptionsInNode.FontColor = _oldFontColor;
                displayOptionsToStore.FontColor = _oldFontColor;

                _alarmClassObjectModel.DisplayOptionsTreeTableModel.RaiseChanged(_node);
            }
            return _editorPosition;
        }

        public object Redo()
        {
            if (_bUndoRedoPossible)
            {
                IDisplayOptions displayOptionsInNode = DisplayOptionsInNode;
                IDisplayOptions displayOptionsToStore = DisplayOptionsToStore;

                displayOptionsInNode.FontName = _stNewFontName;
                displayOptionsToStore.FontName = _stNewFontName;

                displayOptionsInNode.FontSize = _fNewFontSize;
                displayOptionsToStore.FontSize = _fNewFontSize;

                displayOptionsInNode.Style = _newFontStyleFlags;
                displayOptionsToStore.Style = _newFontStyleFlags;

                displayOptionsInNode.FontColor = _newFontColor;
                displayOptionsToStore.FontColor = _newFontColor;

                _alarmClassObjectModel.DisplayOptionsTreeTableModel.RaiseChanged(_node);
            }
            return _editorPosition;
        }
        #endregion methods
        #endregion interface IUndoableAction

        #region private methods
        // private methods
        private FontStyleFlags GetFontFlags(System.Drawing.Font font)
        {
            // Builds the style bits in a ushort and ORs one flag per set font property, e.g. a
            // bold italic font yields ITALIC | BOLD; a regular font yields 0.
            ushort flags = 0;
            if (font.Italic) flags |= (ushort)FontStyleFlags.CND_STYLE_FLAG_ITALIC;
            if (font.Bold) flags |= (ushort)FontStyleFlags.CND_STYLE_FLAG_BOLD;
            if (font.Underline) flags |= (ushort)FontStyleFlags.CND_STYLE_FLAG_UNDERLINE;
            if (font.Strikeout) flags |= (ushort)FontStyleFlags.CND_STYLE_FLAG_STRIKEOUT;
            return (FontStyleFlags)flags;
        }
        #endregion private methods
    }
    #endregion class ChangeFontTreeTableNodeAction


    #region class ChangeBitmapTreeTableNodeAction
    /// <summary>
    /// Swaps the bitmap ID of the state's display options; undo and redo share SetImageID.
    /// </summary>
    internal sealed class ChangeBitmapTreeTableNodeAction : AbstractDisplayOptionsTreeTableNodeAction, IUndoableAction
    {
        #region fields
        // fields
        private string _stOldImageID;
        private string _stNewImageID;
        #endregion fields


        internal ChangeBitmapTreeTableNodeAction(DisplayOptionsTreeTableNode node, int iRow, int iCol, object value, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener) : base(node, iRow, iCol, value, alarmClassObjectModel, alarmClassObjectEditorModelListener)
        {
            // The old ID is read before the value is checked, so the stored options are created
            // even when the value is rejected.
            _stOldImageID = DisplayOptionsToStore.BitmapID;
            // A null value is accepted and clears the image, because _stNewImageID then stays null
            // and Redo writes null.
            if (value == null)
            {
                _bUndoRedoPossible = true;
                return;
            }

            // Any non-string, non-null value leaves the flag false, so Undo and Redo only return
            // the position.
            if (value is String)
            {
                _stNewImageID = (String)value;
                _bUndoRedoPossible = true;
            }
        }


        #region interface IUndoableAction
        #region properties
        public string Description
        {
            get
            {
                return String.Format(Strings.ChangeBitmapTreeTableNodeAction_Description, _stOldImageID, _stNewImageID);
            }
        }
        #endregion properties

        #region methods
        public object Undo()
        {
            return SetImageID(_stOldImageID);
        }

        public object Redo()
        {
            return SetImageID(_stNewImageID);
        }
        #endregion methods
        #endregion interface IUndoableAction


        #region private methods
        // private methods
        private EditorPosition SetImageID(string stImageID)
        {
            // Writes the ID into both the node's options and the stored options before raising the
            // change on the display-options model.
            if (_bUndoRedoPossible)
            {
                IDisplayOptions displayOptionsInNode = DisplayOptionsInNode;
                IDisplayOptions displayOptionsToStore = DisplayOptionsToStore;

                displayOptionsInNode.BitmapID = stImageID;
                displayOptionsToStore.BitmapID = stImageID;

                _alarmClassObjectModel.DisplayOptionsTreeTableModel.RaiseChanged(_node);
            }
            return _editorPosition;
        }
        #endregion private methods
    }
    #endregion class ChangeBitmapTreeTableNodeAction
}
