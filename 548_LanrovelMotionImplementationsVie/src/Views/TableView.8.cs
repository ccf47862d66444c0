using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Lanrovel.Motion.Gui.TableControl.Contracts;
using Lanrovel.Motion.Gui.TableControl.Implementation;
using Lanrovel.Motion.Gui.TableControl.Implementation.Data;
using Lanrovel.Motion.Implementations.View.Properties;
using GuiTableManager = Lanrovel.Motion.Gui.TableControl.Implementation.TableManager;
using Cursors = System.Windows.Forms.Cursors;
using Image = System.Drawing.Image;
using MessageBox = Lanrovel.Motion.Implementations.View.Utilities.MessageBox;
using ExtensionMethods = Lanrovel.Motion.Gui.TableControl.Implementation.Data.ExtensionMethods;

namespace Lanrovel.Motion.Implementations.View.Views
{
    public partial class TableView : ViewBase, IContextMenuSupported
    {
        private void OnDataValidationForNumber(object sender, DataValidatingEventArgs args)
        {
            // Rejects any entry that the number factory cannot parse under the current UI culture,
            // so a decimal separator valid in one locale can fail in another. Cancelling keeps the
            // cell from taking the typed value.
            if (_numberFactory.CreateNumber(args.Value, CultureInfo.CurrentCulture) == null)
                args.Cancel = true;
        }

        /// <summary>
        /// Maps table shortcut action names onto graph commands. Each command runs only when its
        /// CanExecute is true, and an unknown action name does nothing.
        /// </summary>
        private void OnShortcutKeyPress(object sender, ActionNameEventArgs e)
        {
            // A fresh dictionary per key press, so parameters from one action never leak into
            // another.
            var parameters = new Dictionary<ParameterName, object>();

            switch ((string)e.ActionName)
            {
                case "Cut":
                    if (_cutGraphicalObjectCommand.CanExecute)
                    {
                        parameters.Add(ParameterName.ObjectIdList, _tableManager.SelectedIdentifier.ToIntArray());
                        parameters.Add(ParameterName.ClipboardAction, ClipboardAction.Cut);
                        _cutGraphicalObjectCommand.Execute(this, parameters);
                    }
                    break;

                case "Copy":
                    if (_copyGraphicalObjectCommand.CanExecute)
                    {
                        parameters.Add(ParameterName.ObjectIdList, _tableManager.SelectedIdentifier.ToIntArray());
                        parameters.Add(ParameterName.ClipboardAction, ClipboardAction.Copy);
                        _copyGraphicalObjectCommand.Execute(this, parameters);
                    }
                    break;

                case "Paste":
                    if (_pasteGraphicalObjectCommand.CanExecute)
                    {
                        // Paste from the table always passes a location of zero, because a
                        // keyboard paste has no point on a graph to place the objects at.
                        var location = _numberFactory.CreateNumber(0.0f);
                        parameters.Add(ParameterName.FGCLocation, location);
                        _pasteGraphicalObjectCommand.Execute(this, parameters);
                    }
                    break;

                case "Delete":
                    if (_removeGraphicalObjectCommand.CanExecute)
                    {
                        parameters.Add(ParameterName.ObjectIdList, _tableManager.SelectedIdentifier.ToIntArray());
                        _removeGraphicalObjectCommand.Execute(this, parameters);
                    }
                    break;

                case "SelectAll":
                    if (_selectGraphicalObjectCommand.CanExecute)
                    {
                        // When every object is already selected, Select All acts as a toggle and
                        // clears the selection instead; an empty graph counts as all selected (0
                        // == 0), so it sends UnSelect with an empty id list.
                        var allObjectsSelected = _graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>().Count(c => c.IsSelected == SelectState.Select) == 
                            _graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>().Count();
                        // The id list covers every graphical object in the graph adapter, not only
                        // the rows selected in the table, so Select All reaches objects the grid
                        // does not show as selected.
                        parameters.Add(ParameterName.ObjectIdList, _graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>().ToList().Select(obj => obj.ComponentId).ToArray());
                        if (allObjectsSelected)
                        {
                            parameters.Add(ParameterName.SelectionValue, SelectState.UnSelect);
                        }
                        else
                        {
                            parameters.Add(ParameterName.SelectionValue, SelectState.Select);
                        }
                        // Passed false as the third argument, unlike cut, copy, delete and flip;
                        // the set-active-view call on a grid click does the same.
                        _selectGraphicalObjectCommand.Execute(this, parameters, false);
                    }
                    break;

                case "Horizontal":
                    if (_flipGraphicalObjectCommand.CanExecute)
                    {
                        parameters.Add(ParameterName.ObjectIdList, _tableManager.SelectedIdentifier.ToIntArray());
                        parameters.Add(ParameterName.FlipOrientation, FlipType.Horizontal);
                        _flipGraphicalObjectCommand.Execute(this, parameters);
                    }
                    break;

                case "Vertical":
                    if (_flipGraphicalObjectCommand.CanExecute)
                    {
                        parameters.Add(ParameterName.ObjectIdList, _tableManager.SelectedIdentifier.ToIntArray());
                        parameters.Add(ParameterName.FlipOrientation, FlipType.Vertical);
                        _flipGraphicalObjectCommand.Execute(this, parameters);
                    }
                    break;
            }
        }

        /// <summary>
        /// Enables each menu entry from its command's current CanExecute each time the menu opens,
        /// so the menu reflects state at opening time rather than when it was built.
        /// </summary>
        private void OnTableManagerContextMenuOpenning(object sender, CancelEventArgs e)
        {
            _contextMenuItemCut.Enabled = _cutGraphicalObjectCommand.CanExecute;
            _contextMenuItemCopy.Enabled = _copyGraphicalObjectCommand.CanExecute;
            _contextMenuItemPaste.Enabled = _pasteGraphicalObjectCommand.CanExecute;
            _contextMenuItemSelectAll.Enabled = _selectGraphicalObjectCommand.CanExecute;
            _contextMenuItemDelete.Enabled = _removeGraphicalObjectCommand.CanExecute;

            if (_contextMenuItemSelectAll.Enabled)
            {
                // Checked only while the entry is enabled; when it is disabled the tick keeps
                // whatever value it had when the menu last opened.
                _contextMenuItemSelectAll.Checked = _graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>()
                   .Count(t => t.IsSelected == SelectState.Select) ==
               _graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>().Count();
            }

            _contextMenuItemHorizontalFlip.Enabled = _flipGraphicalObjectCommand.CanExecute;
            _contextMenuItemVerticalFlip.Enabled = _flipGraphicalObjectCommand.CanExecute;
        }
        
        private void OnTableManagerGridClick(object sender, EventArgs e)
        {
            // Runs the set-active-view command only when another view is active, so clicking an
            // already active table does not issue a redundant command.
            if (_graphAdapter.ActiveView.ViewName != ViewName)
            {
                var setActiveViewParameters = new Dictionary<ParameterName, object>() { { ParameterName.View, this } };
                _setActiveViewCommand.Execute(this, setActiveViewParameters, false);
            }
        }
    }
}
