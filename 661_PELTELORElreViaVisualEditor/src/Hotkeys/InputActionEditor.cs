using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    /// <summary>
    /// Cell editor for an input action: a bordered panel holding the factory's configuration
    /// control, with an element picker above it when the action needs a target element. AcceptEdit
    /// saves the control back into the cell's InputActionData.
    /// </summary>
    public class InputActionEditor : ITreeTableViewEditor2, ITreeTableViewEditor
    {

        /// <summary>
        /// One shared instance is enough because the editor has no per-edit fields; each edit's
        /// state travels in the panel's Tag.
        /// </summary>
        public static InputActionEditor Singleton = new InputActionEditor();


        #region ITreeTableViewEditor Members

        /// <summary>
        /// Create and show an editor for the specified cell.
        /// </summary>
        /// <param name="node">The tree table view node.
        /// If null or if the node is not associated with a view, an exception is thrown.
        /// </param>
        /// <param name="nColumnIndex">Column index of the cell to be edited.</param>
        /// <param name="cImmediate">If nonzero, an edit session is beginning. The control was given the keyboard focus,
        /// so set the focus to a control within the editor's structure. Also, the edit session is to give the control
        /// to this character as an initial value (before any key input).</param>
        /// <param name="bEditComplete">If true, no further editing is required. The cell value has been changed, and the edit process is complete.</param>
        /// <exception cref="ArgumentException">If the node is not associated with a view.</exception>
        /// <returns>The editor control.</returns>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (node.View == null)
                throw new ArgumentException("node.View");

            // The cell must hold IconLabelTreeTableViewCellData whose Label is InputActionData;
            // anything else fails the cast.
            IconLabelTreeTableViewCellData cellValue = (IconLabelTreeTableViewCellData) node.CellValues[nColumnIndex];
            InputActionData data = (InputActionData) cellValue.Label;
            if (data.FactoryInfo == null)
                throw new ArgumentException("invalid input action data passed; factory missing", "node");

            // This must run before CreateFilledControl, which loads the wrapper's action into the
            // control; a missing action is replaced by a fresh one from the factory.
            if (data.ActionWrapper.Action == null)
            {
                data.ActionWrapper = data.FactoryInfo.FactoryWrapper.CreateNewActionWrapper();
            }
            else data.ActionWrapper.CloneAction();

            Panel outerPanel = new Panel();
            APEnvironment.DpiAdapter.AdaptControl(outerPanel);
            outerPanel.BackColor = SystemColors.Control;
            outerPanel.BorderStyle = BorderStyle.FixedSingle;


            // Without an element picker, innerPanel is the outer panel itself, so the config
            // control goes straight into it.
            Panel innerPanel = outerPanel;
            ElementSelectionControl elementSelection = null;

            // Built before the bounds are calculated because its size decides how large the editor
            // becomes.
            Control configControl = CreateFilledControl(data, node);
            Size installSize = configControl.Size;

            int requiredUpperBorder = 0;
            // Only actions that need a target element get the picker, and those require
            // OptionalElementsProvider.
            if (!data.FactoryInfo.AvailableWithoutElement)
            {
                if (data.OptionalElementsProvider == null)
                    throw new InvalidOperationException("Provider object for visualelements necessary");

                innerPanel = new Panel();
                innerPanel.BackColor = outerPanel.BackColor;
                innerPanel.BorderStyle = BorderStyle.None;

                // May be null when the caller's provider throws; the element list is then
                // requested for null.
                IObject objProvider = GetProvidingObject(data);

                elementSelection = new ElementSelectionControl(data.OptionalElementsProvider.GetAllElements(objProvider),
                    data.ElementId);
                // The lambda captures configControl, so the action's listener is handed the
                // control showing this action.
                elementSelection.SelectedElementChanged +=
                    (object sender, ElementSelectionChangedEventArgs args) =>
                        NotifyInputActionElementChanged(args.Elem, data, configControl);
                elementSelection.Dock = DockStyle.Top;
                innerPanel.Controls.Add(elementSelection);
                innerPanel.Dock = DockStyle.Fill;

                int spacer = 2;

                // Space kept free above the config control, e.g. a picker 48 high plus 2 gives 50.
                requiredUpperBorder = elementSelection.Height + spacer;

                installSize.Height += requiredUpperBorder;
                APEnvironment.DpiAdapter.AdaptControl(innerPanel);
                outerPanel.Controls.Add(innerPanel);
            }


            int borderOffset;
            // borderOffset comes back as 2 and insets the config control on every side.
            Rectangle editBounds = CalculateEditBounds(node, installSize, nColumnIndex, out borderOffset);

            outerPanel.Location = new Point(editBounds.Left, editBounds.Top);
            outerPanel.Size = editBounds.Size;


            configControl.Location = new Point(borderOffset, requiredUpperBorder + borderOffset);

            // Resizable controls are stretched to fill the panel, less the borders and picker
            // strip; fixed-size controls keep their size and the panel scrolls instead.
            if (configControl is IInputActionControlHasVariableSize)
            {
                configControl.Size = new Size(innerPanel.Width - 2 * borderOffset, innerPanel.Height - 2 * borderOffset - requiredUpperBorder);
            }
            else
            {
                innerPanel.AutoScroll = true;
            }
            innerPanel.Controls.Add(configControl);

            // Moves focus to the next tab stop after the config control, searching nested controls
            // and wrapping, so keyboard input lands inside the editor.
            outerPanel.SelectNextControl(configControl, true, true, true, true);

            // AcceptEdit and the position offset methods read everything they need from here.
            outerPanel.Tag = new TagHelper(configControl, data, elementSelection);

            return outerPanel;
        }

        /// <summary>
        /// Forwards the picked element only when the action is an IExecuteStandardAction whose
        /// InputAction listens for element changes; otherwise nothing happens.
        /// </summary>
        void NotifyInputActionElementChanged(IVisualElem changedElem, InputActionData data, Control inputActionControl)
        {
            IInputActionElementSelectionChangedListener inputActionElemListener =
                (data.ActionWrapper.Action as IExecuteStandardAction)?.InputAction as
                    IInputActionElementSelectionChangedListener;

            inputActionElemListener?.ElementSelectionChanged(changedElem, inputActionControl);
        }

        /// <summary>
        /// Return the new value of a cell edited by this editor.
        /// </summary>
        /// <param name="node">The tree table view node.
        /// If null or if the node is not associated with a view, an exception is thrown.
        /// </param>
        /// <param name="control">The editor control.</param>
        /// <returns>The value of a object, if accepted, otherwise, null.</returns>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // Controls not created by BeginEdit have no TagHelper and yield null. The control is
            // saved before ElementId is read, and ElementId is overwritten only when a picker was
            // shown (-1 if nothing is picked).
            TagHelper helper = control.Tag as TagHelper;
            if (helper != null)
            {
                helper.InputActionData.ActionWrapper.Save(helper.InputActionControl);
                if (helper.OptionalElementSelection != null)
                {
                    helper.InputActionData.ElementId = helper.OptionalElementSelection.SelectedElementId;
                }
                return helper.InputActionData;
            }
            return null;
        }

        /// <summary>
        /// Return true if the specified cell should be edited after only a single click.
        /// This function is called only if edit-sessions are started manually.
        /// </summary>
        /// <param name="node">The tree table view node.
        /// If null or if the node is not associated with a view, an exception is thrown.
        /// </param>
        /// <param name="nColumnIndex">Column index of the cell in question.</param>
        /// <returns>
        /// True if the cell value should be edited after only a single click, otherwise false.
        /// </returns>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // Editing needs more than a single click.
            return false;
        }

        #endregion

        /// <summary>
        /// Estimates the scrollbar from the column widths: columns of 200 and 300 in a view 450
        /// wide give true.
        /// </summary>
        private bool HorizontalScrollbarVisible(TreeTableView ttv)
        {
            Debug.Assert(ttv != null);

            int iColWidth = 0;
            foreach (ColumnHeader header in ttv.Columns)
                iColWidth += header.Width;

            return iColWidth > ttv.Width;
        }

        private Rectangle CalculateEditBounds(TreeTableViewNode node, Size innerControlSize, int nColumnIndex,
            out int iRequiredBorder)
        {
            Debug.Assert(node != null);

            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);

            // Screen size must be subtracted in case horizontal scrollbar is visible
            const int verticalHeaderBorder = 15;
            bool bHorizScrollbar = HorizontalScrollbarVisible(node.View);
            // Five pixels of margin, plus the scrollbar height when the columns overflow
            // horizontally.
            int verticalBorder = 5 + (bHorizScrollbar ? SystemInformation.HorizontalScrollBarHeight : 0);
            iRequiredBorder = 2;
            // For example, a view 300 high without scrollbar gives 300 - 4 - 15 - 5 = 276.
            int maxVertical = node.View.Height - 2 * iRequiredBorder - verticalHeaderBorder - verticalBorder;
            int maxHorizontal = node.View.Width - 2 * iRequiredBorder;

            // Scrollbar sizes are added so the content still fits if the inner panel shows
            // scrollbars.
            int requiredHeight = innerControlSize.Height + 2 * iRequiredBorder
                                 + SystemInformation.HorizontalScrollBarHeight;
            int requiredWidth = innerControlSize.Width + 2 * iRequiredBorder
                                + SystemInformation.VerticalScrollBarWidth;

            Rectangle editBounds = new Rectangle();
            editBounds.Width = Math.Min(maxHorizontal, requiredWidth);
            editBounds.Height = Math.Min(maxVertical, requiredHeight);

            Point boundsLocation = new Point();

            // The cell's left edge is kept when the editor fits; otherwise it is right-aligned,
            // e.g. view 400, editor 250, cell at 200 gives X 150.
            if (bounds.Left + editBounds.Width < node.View.Width)
            {
                boundsLocation.X = bounds.Left;
            }
            else
            {
                boundsLocation.X = node.View.Width - editBounds.Width;
            }

            if (bounds.Top + editBounds.Height < node.View.Height)
            {
                boundsLocation.Y = bounds.Top;
            }
            else
            {
                // Bottom-aligned but kept verticalBorder above the view's lower edge.
                boundsLocation.Y = node.View.Height - editBounds.Height - verticalBorder;
            }
            editBounds.Location = boundsLocation;

            return editBounds;
        }

        Control CreateFilledControl(InputActionData data, TreeTableViewNode node)
        {
            Debug.Assert(node != null);

            // Factories without their own control get an empty 150-wide placeholder and nothing is
            // loaded.
            if (data.FactoryInfo.FactoryWrapper.UsesOwnControl)
            {
                Control inputActionControl = data.FactoryInfo.FactoryWrapper.CreateControl();
                APEnvironment.DpiAdapter.AdaptControl(inputActionControl);
                // The element resolved from ElementId is passed, or null when there is none.
                data.ActionWrapper.Load(inputActionControl, data.ProjectHandle, data.OwningObject, GetOptionalElement(data));

                inputActionControl.BackColor = SystemColors.Control;
                inputActionControl.ForeColor = node.View.ForeColor;
                inputActionControl.Font = node.View.Font;

                return inputActionControl;
            }
            return new Control {Width = 150};
        }

        /// <summary>
        /// Any exception from the provider or object manager is swallowed and gives null.
        /// </summary>
        IObject GetProvidingObject(InputActionData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // try to get providing object from IInputActionElementProvider:
            try
            {
                if (data.ObjectProvider != null)
                {
                    // invoke caller code to try to get a suitable object associated with the owning object:
                    // this object is consulted for available visualelements for this inputaction (like e.g. 
                    // which devices provide the chosen devices' visu)
                    return data.ObjectProvider.GetObject(data.ProjectHandle, data.OwningObject);
                }
                else
                {
                    // if input action provider doesn't give a special object to consult for
                    // available elements, use the owning object itself:
                    return
                        APEnvironment.ObjectMgr.GetObjectToRead(data.ProjectHandle, data.OwningObject)
                            .Object;
                }
            }
            catch
            {
                // in general: ignore all exceptions from caller code that return no object
                // to get elements; no control over code quality
                return null;
            }
        }
        /// <summary>
        /// Null when there is no provider, ElementId is -1, or no providing object was found.
        /// </summary>
        IVisualElem GetOptionalElement(InputActionData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            if (data.OptionalElementsProvider == null)
                return null;

            if (data.ElementId == -1) return null;

            IObject providingObj = GetProvidingObject(data);

            return providingObj == null
                ? null
                : data.OptionalElementsProvider.GetElementById(providingObj, data.ElementId);
        }


        #region ITreeTableViewEditor2 Members

        /// <summary>
        /// Gets the relative position of the currently selected control.
        /// </summary>
        /// <param name="control">A control that has been created by this editor.</param>
        /// <returns>The relative position reported by the input action control, otherwise 0.</returns>
        public long GetPositionOffset(Control control)
        {
            // Returns 0 when the control has no TagHelper or its input action control is not an
            // IInputActionControl.
            TagHelper helper = control.Tag as TagHelper;
            if (helper != null)
            {
                IInputActionControl inputActionControl = helper.InputActionControl as IInputActionControl;
                if (inputActionControl != null)
                    return inputActionControl.GetPositionOffset(control);
            }
            return 0;
        }

        /// <summary>
        /// Sets the relative position of the currently selected control.
        /// </summary>
        /// <param name="lPositionOffset">Relative position</param>
        /// <param name="control">A control that has been created by this editor.</param>
        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            // Does nothing in the same cases in which GetPositionOffset returns 0.
            TagHelper helper = control.Tag as TagHelper;
            if (helper != null)
            {
                IInputActionControl inputActionControl = helper.InputActionControl as IInputActionControl;
                if (inputActionControl != null)
                    inputActionControl.SetPositionOffset(lPositionOffset, control);
            }
        }

        #endregion

        // stored in the tag of each created editor panel:
        // - the input action data returned by AcceptEdit
        // - the control created by the input action factory
        // - the optional element selection shown above that control
        class TagHelper
        {
            public Control InputActionControl;
            public InputActionData InputActionData;

            public ElementSelectionControl OptionalElementSelection;

            public TagHelper(Control inputActionControl, InputActionData data, ElementSelectionControl elemSel)
            {
                this.InputActionControl = inputActionControl;
                this.InputActionData = data;
                this.OptionalElementSelection = elemSel;
            }
        }
    }
}
