/*
 * Provides a dialog where the user moves items between an "available" list and a "selected" list,
 * along with the item wrappers it shows and a provider that finds the objects of one type owned by
 * a given chain of application objects. The form is the view. Its control handlers pass each user
 * action to a controller that an Initialize overload creates, and the controller pushes list
 * contents, enabled states and the "all" flag back through the model-listener methods. The
 * _bFromController flag stops those pushed updates from being reported back as user actions. A
 * custom layout engine positions every control from the client size, scaled by factors measured
 * from a hidden reference text box. An Initialize overload has to run before the dialog is shown,
 * because every button and list handler calls the controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.ObjectCommands.MultipleSelectionDialog
{
    #region Item Representation

    /// <summary>
    /// Adapts a meta object stub to IMultipleSelectionItem by exposing only its name, read from the
    /// stub on each access.
    /// </summary>
    internal class MetaObjectStubMultipleSelectionItem : IMultipleSelectionItem
    {
        private IMetaObjectStub _mos;

        internal MetaObjectStubMultipleSelectionItem(IMetaObjectStub mos)
        {
            _mos = mos;
        }

        #region IMultipleSelectionItem Members

        public string Name
        {
            get 
            {
                return _mos.Name;
            }
        }

        #endregion
    }

    /// <summary>
    /// Lists every object of one type in a project whose chain of owning application objects
    /// matches the tail of the stub collection given to the constructor.
    /// </summary>
    internal class ApplicationMultipleSelectionProvider : IMultipleSelectionProvider
    {
        private ICollection<IMetaObjectStub> _mosApplObjects;
        private Type _typeToDisplay;

        internal ApplicationMultipleSelectionProvider(ICollection<IMetaObjectStub> mosApplObjects, Type typeToDisplay)
        {
            _mosApplObjects = mosApplObjects;
            _typeToDisplay = typeToDisplay;
        }

        #region IMultipleSelectionProvider Members

        /// <summary>
        /// The stub collection is copied into an array because ICollection offers no indexer. The
        /// collection must not be empty, since element 0 of an empty array throws. The result holds
        /// one wrapper per matching object, in the order the project enumeration returns them.
        /// </summary>
        public ICollection<IMultipleSelectionItem> GetSelectableItems()
        {
            List<IMultipleSelectionItem> selectableItems = new List<IMultipleSelectionItem>();

            IMetaObjectStub[] mosApplObjects = new IMetaObjectStub[_mosApplObjects.Count];
            _mosApplObjects.CopyTo(mosApplObjects, 0);
            // All lookups use the project handle of the first application stub, so every stub in
            // the collection is assumed to share one project.
            int iProjHandle = mosApplObjects[0].ProjectHandle;

            // enumerate and filter every object instance of the type we actually want to display
            IObjectManagerUtilities2 objMgrUtils = APEnvironment.CreateObjectMgrUtilities();
            // For each object of the requested type, FindOwningObjects returns its owning
            // application objects, and IsContained decides whether that owner list lines up with
            // the stored stubs.
            foreach (IMetaObjectStub mos in objMgrUtils.GetAllMetaObjectStubs(iProjHandle, _typeToDisplay)) 
            {
                List<IMetaObjectStub> mosApplObjectsList = objMgrUtils.FindOwningObjects(iProjHandle,
                    mos.ObjectGuid, typeof(IApplicationObject));
                // filter on object instances from our associated application
                if (IsContained(mosApplObjects, mosApplObjectsList))
                    selectableItems.Add(new MetaObjectStubMultipleSelectionItem(mos));
            }

            return selectableItems;
        }

        /// <summary>
        /// Returns true only when the owner list equals the part of the array that starts at the
        /// first entry matching the list's first GUID and runs to the array's end. Example: for the
        /// array [A,B,C], the list [B,C] matches. The list [B] fails because iIndex stops at 2 of
        /// 3, and [C,B] fails because the array runs out after C while the list still has B.
        /// </summary>
        private bool IsContained(IMetaObjectStub[] mosApplicationObjects, 
            IList<IMetaObjectStub> mosApplObjectsList)
        {
            // An empty array or an empty owner list never matches.
            if (mosApplicationObjects.Length != 0 && 0 < mosApplObjectsList.Count)
            {
                int iIndex = 0;
                int jIndex = 0;
                bool bStarted = false;

                // searching for match begin
                while (iIndex < mosApplicationObjects.Length && !bStarted)
                {
                    // Only the first list entry is compared here; jIndex stays 0 while iIndex
                    // scans forward to the starting position.
                    bStarted = mosApplObjectsList[jIndex].ObjectGuid == mosApplicationObjects[iIndex].ObjectGuid;
                    if (!bStarted)
                        iIndex++;
                }

                if (bStarted)
                {
                    // Starts as true because the starting pair already matched; the loop compares
                    // that pair again and then the pairs that follow.
                    bool bOrderInvalidated = true;
                    // searching for order invalidation or end of comparison
                    while (bOrderInvalidated && jIndex < mosApplObjectsList.Count && iIndex < mosApplicationObjects.Length)
                    {
                        // Both indices advance even after a mismatch, but the false flag alone
                        // makes the final result false.
                        bOrderInvalidated = mosApplObjectsList[jIndex].ObjectGuid == mosApplicationObjects[iIndex].ObjectGuid;
                        jIndex++;
                        iIndex++;
                    }
                    // valid if array and list were complete checked before invalidation or end of one of these two
                    return (bOrderInvalidated && jIndex == mosApplObjectsList.Count && iIndex == mosApplicationObjects.Length);
                }
                else
                    return false;
            }
            else
                return false;
        }

        #endregion
    }

    /// <summary>
    /// class for an IMultipleSelectionItem within the dialog
    /// use in the IMultipleSelectionDialog
    /// objects of this class are only created on the view side
    /// </summary>
    public sealed class MultipleSelectionItemListboxItem : IconListboxItem
    {
        private IMultipleSelectionItem _item;

        /// <summary>
        /// The item goes to the base class as the list box object together with its icon, and a
        /// typed reference is kept for Item and TextToDisplay.
        /// </summary>
        public MultipleSelectionItemListboxItem(IMultipleSelectionItem item, Icon icon)
            : base(item, icon)
        {
            this._item = item;
        }

        /// <summary>
        /// Shows "(null)" for a missing item instead of throwing, otherwise the item's current
        /// name.
        /// </summary>
        public override string TextToDisplay
        {
            get
            {
                if (_item == null)
                    return "(null)";
                else
                    return _item.Name;
            }
        }

        /// <summary>
        /// Gives code in this assembly access to the wrapped item behind a list row.
        /// </summary>
        internal IMultipleSelectionItem Item
        {
            get
            {
                return _item;
            }
        }
    }
    #endregion

    /// <summary>
    /// A dialog for selecting multiple items out of a list of items
    /// </summary>
    [TypeGuid("{065FD6DB-D61B-4480-B979-A38A5AD6AD43}")]
    public class MultipleSelectionDialog : Form, IMultipleSelectionDialogModelListener, IMultipleSelectionDialog3, IMultipleSelectionDialog2, IMultipleSelectionDialog, IHasAssociatedOnlineHelpTopic2, IHasAssociatedOnlineHelpTopic
    {
        #region Private members
        System.Windows.Forms.Button _btnOk;
        System.Windows.Forms.Button _btnCancel;
        System.Windows.Forms.Label _labelAvailable;
        IconListBox _lbSelectedItems;
        System.Windows.Forms.Button _btnAdd;
        System.Windows.Forms.Button _btnRemove;
        System.Windows.Forms.Label _labelSelected;
        System.Windows.Forms.Button _btnAddAll;
        System.Windows.Forms.Button _btnRemoveAll;
        IconListBox _lbAvailableItems;
        System.Windows.Forms.CheckBox _cbAll;
        System.Windows.Forms.GroupBox _divider;
        MultipleSelectionDialogLayoutEngine _layoutEngine;
        /// <summary>
        /// Controller that receives every user action. It is null until an Initialize overload
        /// runs, so any handler fired earlier would throw.
        /// </summary>
        IMultipleSelectionDialogViewListener _multipleSelectionDialogViewListener;
        /// <summary>
        /// True while the controller is updating the list boxes or the check box. The
        /// SelectedIndexChanged, DoubleClick and CheckedChanged handlers check it so they do not
        /// report those programmatic changes back to the controller.
        /// </summary>
        bool _bFromController;
        /// <summary>
        /// Filled only by the controller's Ok call in the OK handler; it stays null when the dialog
        /// is cancelled or closed any other way.
        /// </summary>
        ICollection<IMultipleSelectionItem> _selectedItems;
        /// <summary>
        /// Filled together with _selectedItems on OK; otherwise it keeps its default of false.
        /// </summary>
        bool _bAllSelected;
        /// <summary>
        /// Reference control whose resource size stands for 100 by 21 at 96 dpi. After font
        /// auto-scaling, the constructor divides its actual size by those numbers to get the layout
        /// scaling factors.
        /// </summary>
        TextBox _tbDummyForScaleWithFixedSize100x21Under96dpi;
        /// <summary>
        /// Optional source of help keyword and URLs; it may be null, and every help method checks
        /// for that.
        /// </summary>
        IHasAssociatedOnlineHelpTopic _onlineHelp;
        #endregion

        #region constructor / InitializeComponent
        /// <summary>
        /// initialize the controls
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultipleSelectionDialog));
            _btnOk = new System.Windows.Forms.Button();
            _btnCancel = new System.Windows.Forms.Button();
            _labelAvailable = new System.Windows.Forms.Label();
            _btnAdd = new System.Windows.Forms.Button();
            _btnRemove = new System.Windows.Forms.Button();
            _labelSelected = new System.Windows.Forms.Label();
            _btnAddAll = new System.Windows.Forms.Button();
            _btnRemoveAll = new System.Windows.Forms.Button();
            _lbAvailableItems = new IconListBox();
            _lbSelectedItems = new IconListBox();
            _divider = new System.Windows.Forms.GroupBox();
            _cbAll = new System.Windows.Forms.CheckBox();
            _tbDummyForScaleWithFixedSize100x21Under96dpi = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _btnOk
            // 
            this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._btnOk, "_btnOk");
            this._btnOk.Name = "_btnOk";
            this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
            // 
            // _btnCancel
            // 
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
            // 
            // _labelAvailable
            // 
            resources.ApplyResources(this._labelAvailable, "_labelAvailable");
            this._labelAvailable.Name = "_labelAvailable";
            // 
            // _btnAdd
            // 
            resources.ApplyResources(this._btnAdd, "_btnAdd");
            this._btnAdd.Name = "_btnAdd";
            this._btnAdd.Click += new System.EventHandler(this._btnAdd_Click);
            // 
            // _btnRemove
            // 
            resources.ApplyResources(this._btnRemove, "_btnRemove");
            this._btnRemove.Name = "_btnRemove";
            this._btnRemove.Click += new System.EventHandler(this._btnRemove_Click);
            // 
            // _labelSelected
            // 
            resources.ApplyResources(this._labelSelected, "_labelSelected");
            this._labelSelected.Name = "_labelSelected";
            // 
            // _btnAddAll
            // 
            resources.ApplyResources(this._btnAddAll, "_btnAddAll");
            this._btnAddAll.Name = "_btnAddAll";
            this._btnAddAll.Click += new System.EventHandler(this._btnAddAll_Click);
            // 
            // _btnRemoveAll
            // 
            resources.ApplyResources(this._btnRemoveAll, "_btnRemoveAll");
            this._btnRemoveAll.Name = "_btnRemoveAll";
            this._btnRemoveAll.Click += new System.EventHandler(this._btnRemoveAll_Click);
            // 
            // _lbAvailableItems
            // 
            this._lbAvailableItems.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this._lbAvailableItems.FixedItemHeight = 16;
            resources.ApplyResources(this._lbAvailableItems, "_lbAvailableItems");
            this._lbAvailableItems.Name = "_lbAvailableItems";
            this._lbAvailableItems.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this._lbAvailableItems.SelectedIndexChanged += new System.EventHandler(this._lbAvailableItems_SelectedIndexChanged);
            this._lbAvailableItems.DoubleClick += new System.EventHandler(this._lbAvailableItems_DoubleClick);
            // 
            // _lbSelectedItems
            // 
            this._lbSelectedItems.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this._lbSelectedItems.FixedItemHeight = 16;
            resources.ApplyResources(this._lbSelectedItems, "_lbSelectedItems");
            this._lbSelectedItems.Name = "_lbSelectedItems";
            this._lbSelectedItems.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this._lbSelectedItems.SelectedIndexChanged += new System.EventHandler(this._lbSelectedItems_SelectedIndexChanged);
            this._lbSelectedItems.DoubleClick += new System.EventHandler(this._lbSelectedItems_DoubleClick);
            // 
            // _divider
            // 
            resources.ApplyResources(this._divider, "_divider");
            this._divider.Name = "_divider";
            this._divider.TabStop = false;
            // 
            // _cbAll
            // 
            resources.ApplyResources(this._cbAll, "_cbAll");
            this._cbAll.Checked = true;
            this._cbAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this._cbAll.Name = "_cbAll";
            this._cbAll.UseVisualStyleBackColor = true;
            this._cbAll.CheckedChanged += new System.EventHandler(this._cbAll_CheckedChanged);
            // 
            // _tbDummyForScaleWithFixedSize100x21Under96dpi
            // 
            resources.ApplyResources(this._tbDummyForScaleWithFixedSize100x21Under96dpi, "_tbDummyForScaleWithFixedSize100x21Under96dpi");
            this._tbDummyForScaleWithFixedSize100x21Under96dpi.Name = "_tbDummyForScaleWithFixedSize100x21Under96dpi";
            // 
            // MultipleSelectionDialog (the parent)
            // 
            this.AcceptButton = this._btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.Controls.Add(this._tbDummyForScaleWithFixedSize100x21Under96dpi);
            this.Controls.Add(this._btnRemoveAll);
            this.Controls.Add(this._btnAddAll);
            this.Controls.Add(this._btnAdd);
            this.Controls.Add(this._labelAvailable);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOk);
            this.Controls.Add(this._lbAvailableItems);
            this.Controls.Add(this._lbSelectedItems);
            this.Controls.Add(this._btnRemove);
            this.Controls.Add(this._labelSelected);
            this.Controls.Add(this._cbAll);
            this.Controls.Add(this._divider);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MultipleSelectionDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// constructor
        /// </summary>
        public MultipleSelectionDialog()
        {
            // Must run first, because it creates the controls and applies the resource sizes and
            // the font scaling that the reference box measurement depends on.
            InitializeComponent();
            // Scale dialog according to TextBox size
            var layout = LayoutEngine as MultipleSelectionDialogLayoutEngine;
            // The LayoutEngine override always returns a MultipleSelectionDialogLayoutEngine, so
            // this cast succeeds. The check only guards the block.
            if (layout != null)
            {
                // Example: if scaling makes the box 125 by 26, the factors are 1.25 horizontally
                // and about 1.24 vertically, and every layout constant is multiplied by them.
                float fScalingFactorX = (float)_tbDummyForScaleWithFixedSize100x21Under96dpi.Size.Width / 100.0f;
                float fScalingFactorY = (float)_tbDummyForScaleWithFixedSize100x21Under96dpi.Size.Height / 21.0f;
                // Hidden so that the box serves only as a measure and is never seen by the user.
                _tbDummyForScaleWithFixedSize100x21Under96dpi.Visible = false;
                layout.SetScalingFactors(fScalingFactorX, fScalingFactorY);
                // Runs the layout again now that the engine holds the real factors rather than the
                // defaults of 1.0.
                PerformLayout();
            }
        }
        #endregion

        #region Initialization
        /// <summary>
        /// initialize
        /// </summary>
        /// <remarks>
        /// just pass the call to the more general Initialize-method and pass null for the Help keyword
        /// </remarks>
        /// <param name="mosApplObjects"></param>
        /// <param name="typeToDisplay"></param>
        /// <param name="associatedIcon"></param>
        /// <param name="dialogIcon"></param>
        /// <param name="stTypeName"></param>
        /// <param name="stAlreadySelected"></param>
        /// <param name="bAllSelected"></param>
        /// <param name="selectionConfiguration"></param>
        public void Initialize(ICollection<IMetaObjectStub> mosApplObjects, Type typeToDisplay, Icon associatedIcon, Icon dialogIcon, 
            string stTypeName, String[] stAlreadySelected, bool bAllSelected, ISelectionConfiguration selectionConfiguration)
        {
            // Same as the full stub-based overload, with no online help source.
            Initialize(mosApplObjects, typeToDisplay, associatedIcon, dialogIcon, stTypeName, stAlreadySelected, bAllSelected, selectionConfiguration, null);
        }

        /// <summary>
        /// Always returns a new empty list. The dialog's actual result is read through
        /// GetSelectedItems and AllSelected.
        /// </summary>
        public ICollection<IMetaObjectStub> SelectedItems
        {
            get { return new List<IMetaObjectStub>(); }
        }

        /// <summary>
        /// resulting passed all boolean
        /// </summary>
        public bool AllSelected
        {
            // Meaningful only after OK; the controller sets it through the out parameter in the OK
            // handler.
            get { return _bAllSelected; }
        }

        #endregion

        #region Control change handlers interface IMultipleSelectionDialogViewListener

        /// <summary>
        /// Each of the four move buttons only forwards the action. The controller then updates the
        /// lists, the check box and the enabled states through the model-listener methods.
        /// </summary>
        private void _btnAdd_Click(object sender, EventArgs e)
        {
            _multipleSelectionDialogViewListener.Select();
        }
        
        private void _btnRemove_Click(object sender, EventArgs e)
        {
            _multipleSelectionDialogViewListener.Unselect();
        }

        private void _btnAddAll_Click(object sender, EventArgs e)
        {
            _multipleSelectionDialogViewListener.SelectAll();
        }

        private void _btnRemoveAll_Click(object sender, EventArgs e)
        {
            _multipleSelectionDialogViewListener.UnselectAll();
        }

        /// <summary>
        /// Closes without asking the controller, so the selection results stay unset. The
        /// designer's DialogResult.Cancel makes ShowDialog return Cancel.
        /// </summary>
        private void _btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void _btnOk_Click(object sender, EventArgs e)
        {
            // The controller writes both results straight into the fields before the form closes.
            // The button's DialogResult.OK then becomes the ShowDialog return value.
            _multipleSelectionDialogViewListener.Ok(out _selectedItems, out _bAllSelected);

            this.Close();
        }

        private void _lbAvailableItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped while the controller repopulates the list, because Clear and Add can raise
            // this event with indices that are not a user choice.
            if(!_bFromController)
            {
                // Sends the controller a copied list of row indices rather than the list box's
                // live collection.
                ICollection<int> selectedIndices = GetSelectedIndices(_lbAvailableItems);

                _multipleSelectionDialogViewListener.SelectedAvailableItemsChanged(selectedIndices);
            }
        }

        private void _lbSelectedItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bFromController)
            {
                ICollection<int> selectedIndices = GetSelectedIndices(_lbSelectedItems);

                _multipleSelectionDialogViewListener.SelectedSelectedItemsChanged(selectedIndices);
            }
        }

        /// <summary>
        /// The current selection is reported before Select, so the move acts on the rows the user
        /// just double-clicked.
        /// </summary>
        private void _lbAvailableItems_DoubleClick(object sender, EventArgs e)
        {
            if (!_bFromController)
            {
                ICollection<int> selectedIndices = GetSelectedIndices(_lbAvailableItems);

                _multipleSelectionDialogViewListener.SelectedAvailableItemsChanged(selectedIndices);
                _multipleSelectionDialogViewListener.Select();
            }
        }

        /// <summary>
        /// Mirror of the available-list double click: the selection is reported first, then the
        /// rows are moved back with Unselect.
        /// </summary>
        private void _lbSelectedItems_DoubleClick(object sender, EventArgs e)
        {
            if (!_bFromController)
            {
                ICollection<int> selectedIndices = GetSelectedIndices(_lbSelectedItems);

                _multipleSelectionDialogViewListener.SelectedSelectedItemsChanged(selectedIndices);
                _multipleSelectionDialogViewListener.Unselect();
            }
        }

        /// <summary>
        /// Programmatic changes made in AllChanged are filtered out, so the controller hears only
        /// clicks by the user.
        /// </summary>
        private void _cbAll_CheckedChanged(object sender, EventArgs e)
        {
            if(!_bFromController)
            {
                _multipleSelectionDialogViewListener.AllChanged(_cbAll.Checked);
            }
        }

        /// <summary>
        /// Copies the selected row indices in ascending order; the result is an empty list when
        /// nothing is selected.
        /// </summary>
        private ICollection<int> GetSelectedIndices(ListBox listbox)
        {
            List<int> selectedIndices = new List<int>();

            foreach(int iSelectedIndex in listbox.SelectedIndices)
                selectedIndices.Add(iSelectedIndex);

            return selectedIndices;
        }

        #endregion

        #region Change events interface IMultipleSelectionDialogModelListener

        /// <summary>
        /// sets the collection of available items
        /// </summary>
        /// <remarks>
        /// implements method of the interface IMultipleSelectionDialogModelListener
        /// </remarks>
        /// <param name="items"></param>
        public void SetAvailableItems(ICollection<MultipleSelectionItemListboxItem> items)
        {
            // The flag is raised before Clear because clearing and adding can fire
            // SelectedIndexChanged. The finally block resets it even if Add throws; without that,
            // every later user selection would be ignored.
            _bFromController = true;
            try
            {
                _lbAvailableItems.Items.Clear();

                // Rows keep the order in which the collection enumerates, and that row order
                // defines the indices later sent to the controller.
                foreach (IconListboxItem item in items)
                {
                    _lbAvailableItems.Items.Add(item);
                }
            }
            finally
            {
                _bFromController = false;
            }
        }
        /// <summary>
        /// sets the collection of selected items
        /// </summary>
        ///<remarks>
        /// implements method of the interface IMultipleSelectionDialogModelListener
        /// </remarks>
        /// <param name="items"></param>
        public void SetSelectedItems(ICollection<MultipleSelectionItemListboxItem> items)
        {
            // Same pattern as SetAvailableItems, applied to the selected list; the flag suppresses
            // echo events during the rebuild.
            _bFromController = true;
            try
            {
                _lbSelectedItems.Items.Clear();

                foreach (IconListboxItem item in items)
                {
                    _lbSelectedItems.Items.Add(item);
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// sets the state(enabled/disabled) of the controls listed EditorPosition
        /// </summary>
        /// <remarks>
        /// implements method of the interface IMultipleSelectionDialogModelListener
        /// </remarks>
        /// <param name="editorPosition"></param>
        /// <param name="bEnable"></param>
        public void SetEnabled(EditorPosition editorPosition, bool bEnable)
        {
            // Each position maps to its controls, and the list positions also switch their caption
            // labels. Positions with no case here are ignored.
            switch(editorPosition)
            {
                case EditorPosition.Select:
                _btnAdd.Enabled = bEnable;
                break;

                case EditorPosition.SelectAll:
                _btnAddAll.Enabled = bEnable;
                break;

                case EditorPosition.Unselect:
                _btnRemove.Enabled = bEnable;
                break;

                case EditorPosition.UnselectAll:
                _btnRemoveAll.Enabled = bEnable;
                break;

                case EditorPosition.Ok:
                _btnOk.Enabled = bEnable;
                break;

                case EditorPosition.AvailableItems:
                _lbAvailableItems.Enabled = bEnable;
                _labelAvailable.Enabled = bEnable;
                break;

                case EditorPosition.SelectedItems:
                _lbSelectedItems.Enabled = bEnable;
                _labelSelected.Enabled = bEnable;
                break;
            }
        }

        /// <summary>
        /// Handles "Change all" value
        /// </summary>
        /// <remarks>
        /// implements method of the interface IMultipleSelectionDialogModelListener
        /// </remarks>
        public void AllChanged(bool bAll)
        {
            // Setting Checked raises CheckedChanged. The flag keeps that event from calling the
            // controller's AllChanged again, which would otherwise loop.
            _bFromController = true;
            try
            {
                _cbAll.Checked = bAll;
            }
            finally
            {
                _bFromController = false;
            }
        }
        #endregion

        /// <summary>
        /// Handles scaling within layout, ensures no overlapped position of controls
        /// </summary>
        public override LayoutEngine LayoutEngine
        {
            get 
            {
                // Created once and reused, so the scaling factors the constructor sets stay in
                // effect for every later layout pass.
                if (_layoutEngine == null)
                {
                    _layoutEngine = new MultipleSelectionDialogLayoutEngine();
                }
                return _layoutEngine; 
            }
        }

        /// <summary>
        /// Places the two lists symmetrically around the vertical centre line with the move buttons
        /// between them. The constants are 96-dpi pixel values, multiplied by the scaling factors.
        /// </summary>
        private class MultipleSelectionDialogLayoutEngine : LayoutEngine
        {
            #region Constants default values
            private const int HORIZONTAL_BORDER_MARGIN = 13;
            private const int HORIZONTAL_INNER_MARGIN = 10;
            private const int VERTICAL_INNER_MARGIN = 15;
            private const int HORIZONTAL_OKCANCEL_MARGIN = 5;

            private const int LISTBOX_TOP_MARGIN = 32;
            private const int LABEL_TOP_MARGIN = 32;
            private const int LISTBOX_BOTTOM_MARGIN = 64;
            private const int LISTBOX_DEFAULT_HEIGHT = 265;

            private const int BUTTON_TOP_MARGIN = 18;
            private const int BUTTON_BOTTOM_MARGIN = 20;
            private const int BUTTON_WIDTH = 32;
            private const int BUTTON_HEIGHT = 32;

            private const int OKCANCEL_BOTTOM_MARGIN = 11;
            private const int OKCANCEL_BUTTON_HEIGHT = 23;
            private const int OKCANCEL_BUTTON_WIDTH = 75;
            #endregion

            #region scaling factors
            /// <summary>
            /// Stay at 1.0 until the constructor supplies the factors measured from the reference
            /// text box.
            /// </summary>
            private float _fScaleFactorX = 1.0f;
            private float _fScaleFactorY = 1.0f;

            internal void SetScalingFactors(float fScaleFactorX, float fScaleFactorY)
            {
                _fScaleFactorX = fScaleFactorX;
                _fScaleFactorY = fScaleFactorY;
            }
            #endregion

            #region scaled (geometric) properties
            //
            // same as pt but vertically scaled
            //
            private int ScaleVertically(int iHeight)
            {
                // The cast truncates: at a factor of 1.25, the margin 13 becomes 16.25 and then
                // 16.
                return (int)(iHeight * _fScaleFactorY);
            }
            //
            // same as pt but horizontally scaled
            //
            private int ScaleHorizontally(int iWidth)
            {
                return (int)(iWidth * _fScaleFactorX);
            }
            /// <summary>
            /// border from everywhere to left or right boarder of dialog
            /// </summary>
            private int HorizontalBorderMargin
            {
                get { return ScaleHorizontally(HORIZONTAL_BORDER_MARGIN); }
            }
            /// <summary>
            /// margin to inner components e.g. button location to middle of dialog
            /// </summary>
            private int HorizontalInnerMargin
            {
                get { return ScaleHorizontally(HORIZONTAL_INNER_MARGIN); }
            }
            /// <summary>
            /// vertical inner margin
            /// </summary>
            private int VerticalInnerMargin
            {
                get { return ScaleVertically(VERTICAL_INNER_MARGIN); }
            }
            /// <summary>
            /// margin between Ok and Cancel button - attributes with oriented on default values
            /// </summary>
            private int HorizontalOkCancelMargin
            {
                get { return ScaleHorizontally(HORIZONTAL_OKCANCEL_MARGIN); }
            }
            /// <summary>
            /// top margin of listbox
            /// </summary>
            private int ListBoxTopMargin
            {
                get { return ScaleVertically(LISTBOX_TOP_MARGIN); }
            }
            /// <summary>
            /// top margin of 'selected'/'available' labels
            /// </summary>
            private int LabelTopMargin
            {
                get { return ScaleVertically(LABEL_TOP_MARGIN); }
            }
            /// <summary>
            /// bottom margin of listbox
            /// </summary>
            private int ListBoxBottomMargin
            {
                get { return ScaleVertically(LISTBOX_BOTTOM_MARGIN); }
            }
            /// <summary>
            /// default height of listbox - used for button layout calculations
            /// </summary>
            private int ListBoxDefaultHeight
            {
                // Used only as the reference height when the button column must be compressed to
                // fit a short list.
                get { return ScaleVertically(LISTBOX_DEFAULT_HEIGHT); }
            }
            /// <summary>
            /// top margin of buttons within area between listboxes
            /// </summary>
            private int ButtonTopMargin
            {
                get { return ScaleVertically(BUTTON_TOP_MARGIN); }
            }
            /// <summary>
            /// bottom margin of buttons within area between listboxes
            /// </summary>
            private int ButtonBottomMargin
            {
                get { return ScaleVertically(BUTTON_BOTTOM_MARGIN); }
            }
            /// <summary>
            /// width of buttons within area between listboxes
            /// </summary>
            private int ButtonWidth
            {
                get { return ScaleHorizontally(BUTTON_WIDTH); }
            }
            /// <summary>
            /// height of buttons within area between listboxes
            /// </summary>
            private int ButtonHeight
            {
                get { return ScaleVertically(BUTTON_HEIGHT); }
            }
            /// <summary>
            /// bottom margin of ok and cancel button
            /// </summary>
            private int OkCancelBottomMargin
            {
                get { return ScaleVertically(OKCANCEL_BOTTOM_MARGIN); }
            }
            /// <summary>
            /// height of ok and cancel button
            /// </summary>
            private int OkCancelButtonHeight
            {
                get { return ScaleVertically(OKCANCEL_BUTTON_HEIGHT); }
            }
            /// <summary>
            /// width of ok and cancel button
            /// </summary>
            private int OkCancelButtonWidth
            {
                get { return ScaleHorizontally(OKCANCEL_BUTTON_WIDTH); }
            }
            #endregion

            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                // Assumes the container is this dialog, because it reads the dialog's private
                // controls directly.
                MultipleSelectionDialog multipleSelectionDialog = (MultipleSelectionDialog)container;

                // Example at factor 1 with a client width of 500: half is 250, and each list is
                // 250-13-10-16 = 211 wide. The available list starts at 13; the selected list
                // starts at 250+10+16 = 276 and ends at 487, which is 13 from the right edge.
                int iDialogWidthHalfed = multipleSelectionDialog.ClientRectangle.Width / 2;

                // compute new width of list controls
                int newlistboxWidth = iDialogWidthHalfed - HorizontalBorderMargin - HorizontalInnerMargin - ButtonWidth / 2;

                // compute new height of listboxes
                int newListBoxHeight = multipleSelectionDialog.ClientRectangle.Height - ListBoxTopMargin - ListBoxBottomMargin;

                // With the "all" check box visible, the lists shrink by its height so the box fits
                // beneath them. The list height is the client height minus 32 and 64, minus that
                // height.
                if (multipleSelectionDialog._cbAll.Visible)
                    newListBoxHeight -= multipleSelectionDialog._cbAll.Height;

                // Starts from the current bounds so that the top position set by the resources is
                // kept; only X, width and height change.
                Rectangle newListBoxBounds = multipleSelectionDialog._lbAvailableItems.Bounds;

                newListBoxBounds.Height = newListBoxHeight;
                newListBoxBounds.Width = newlistboxWidth;

                // set new left position of listboxes
                newListBoxBounds.X = HorizontalBorderMargin;

                multipleSelectionDialog._lbAvailableItems.Bounds = newListBoxBounds;

                newListBoxBounds = multipleSelectionDialog._lbSelectedItems.Bounds;
                newListBoxBounds.Height = newListBoxHeight;
                newListBoxBounds.Width = newlistboxWidth;

                // set new left position of listboxes
                newListBoxBounds.X = iDialogWidthHalfed + HorizontalInnerMargin + ButtonWidth / 2;

                multipleSelectionDialog._lbSelectedItems.Bounds = newListBoxBounds;

                // Determine button geometry
                int iButtonCount = 4; // "Add All", "Add", "Remove", "Remove All"
                // Four buttons stacked vertically have three gaps between them.
                int iMargins = iButtonCount - 1;

                // At factor 1 this comes to 18 + 4*32 + 3*15 + 20 = 211 pixels, compared with the
                // list height.
                int iButtonHeightReq = ButtonTopMargin + iButtonCount * ButtonHeight + iMargins * VerticalInnerMargin + ButtonBottomMargin;

                int iButtonHeight = ButtonHeight;
                int iMarginButton = VerticalInnerMargin;
                int iButtonTopMargin = ButtonTopMargin;
                int iButtonBottomMargin = ButtonBottomMargin;

                // Example: for a 150-pixel list at factor 1, the top margin becomes 10, the bottom
                // 11 and each gap 8. The button height is then min((150-10-11-24)/4, 32) = 26.
                if (iButtonHeightReq > newListBoxHeight)
                {
                    // We have to compress the buttons, so scale the margins and the button heights
                    iButtonTopMargin = newListBoxHeight * ButtonTopMargin / ListBoxDefaultHeight;
                    iButtonBottomMargin = newListBoxHeight * ButtonBottomMargin / ListBoxDefaultHeight;
                    iMarginButton = newListBoxHeight * VerticalInnerMargin / ListBoxDefaultHeight;
                    iButtonHeight = Math.Min((newListBoxHeight - iButtonTopMargin - iButtonBottomMargin - iMargins * iMarginButton) / iButtonCount, ButtonHeight);
                }

                // Centres the button column on the dialog's middle using the scaled width,
                // although each button keeps its resource width.
                int iButtonLeft = iDialogWidthHalfed - ButtonWidth / 2;

                // The button stack starts level with the list tops, offset by the possibly
                // compressed top margin.
                int iButtonTop = ListBoxTopMargin + iButtonTopMargin;

                // Only the position and height change; the width comes from the existing bounds.
                multipleSelectionDialog._btnAddAll.Bounds = new System.Drawing.Rectangle(
                    iButtonLeft,
                    iButtonTop,
                    multipleSelectionDialog._btnAddAll.Bounds.Width,
                    iButtonHeight);
                iButtonTop += iButtonHeight + iMarginButton;

                multipleSelectionDialog._btnAdd.Bounds = new System.Drawing.Rectangle(
                    iButtonLeft,
                    iButtonTop,
                    multipleSelectionDialog._btnAdd.Bounds.Width,
                    iButtonHeight);
                iButtonTop += iButtonHeight + iMarginButton;

                multipleSelectionDialog._btnRemove.Bounds = new System.Drawing.Rectangle(
                    iButtonLeft,
                    iButtonTop,
                    multipleSelectionDialog._btnRemove.Bounds.Width,
                    iButtonHeight);
                iButtonTop += iButtonHeight + iMarginButton;

                multipleSelectionDialog._btnRemoveAll.Bounds = new System.Drawing.Rectangle(
                    iButtonLeft,
                    iButtonTop,
                    multipleSelectionDialog._btnRemoveAll.Bounds.Width,
                    iButtonHeight);

                // The available label reaches from the left border to the dialog's centre.
                Rectangle newLabelBounds = multipleSelectionDialog._labelAvailable.Bounds;

                // set new left position and width of list box labels
                newLabelBounds.X = HorizontalBorderMargin;
                newLabelBounds.Width = iDialogWidthHalfed - HorizontalBorderMargin;

                multipleSelectionDialog._labelAvailable.Bounds = newLabelBounds;

                newLabelBounds = multipleSelectionDialog._labelSelected.Bounds;

                // set new left position and width of list box labels
                newLabelBounds.X = newLabelBounds.X = iDialogWidthHalfed + HorizontalInnerMargin + ButtonWidth / 2;

                // Only the selected label's X changes; its width and vertical position stay as
                // they were.
                multipleSelectionDialog._labelSelected.Bounds = newLabelBounds;

                // Layout "All" label
                Rectangle cbAllBounds = multipleSelectionDialog._cbAll.Bounds;

                cbAllBounds.X = HorizontalBorderMargin;
                // Placed at the client height minus 64. When the box is visible, this is exactly
                // where the shortened lists end.
                cbAllBounds.Y = multipleSelectionDialog.ClientRectangle.Height - ListBoxBottomMargin;

                multipleSelectionDialog._cbAll.Bounds = cbAllBounds;

                // Layout ok and cancel buttons
                iButtonTop = multipleSelectionDialog.ClientRectangle.Height - OkCancelBottomMargin - OkCancelButtonHeight;
                // Cancel sits at the right border. OK is placed one scaled button width plus the
                // scaled gap further left, and both keep their own sizes.
                int iOkCancelButtonLeft = multipleSelectionDialog.ClientRectangle.Width - HorizontalBorderMargin - OkCancelButtonWidth;
                multipleSelectionDialog._btnCancel.Bounds = new Rectangle(iOkCancelButtonLeft, iButtonTop, multipleSelectionDialog._btnCancel.Bounds.Width, multipleSelectionDialog._btnCancel.Bounds.Height);

                iOkCancelButtonLeft = iOkCancelButtonLeft - OkCancelButtonWidth - HorizontalOkCancelMargin;
                multipleSelectionDialog._btnOk.Bounds = new Rectangle(iOkCancelButtonLeft, iButtonTop, multipleSelectionDialog._btnOk.Bounds.Width, multipleSelectionDialog._btnOk.Bounds.Height);

                Rectangle newBounds = multipleSelectionDialog._divider.Bounds;

                // set new left position and width of list box labels
                newBounds.X = 0;
                // The divider spans the whole form width, not just the client area. At a height of
                // 2 only its edge line shows, and it sits an unscaled 11 pixels above the OK and
                // Cancel row.
                newBounds.Width = multipleSelectionDialog.Bounds.Width;
                newBounds.Height = 2;
                newBounds.Y = iButtonTop - OKCANCEL_BOTTOM_MARGIN;

                multipleSelectionDialog._divider.Bounds = newBounds;
                // Returning false tells the parent container that it does not need to run its own
                // layout again.
                return false;
            }
        }

        /// <summary>
        /// Explicit interface implementation that forwards to Form.ShowDialog; the result comes
        /// from the DialogResult of the button that closed the form.
        /// </summary>
        System.Windows.Forms.DialogResult IMultipleSelectionDialog.ShowDialog(System.Windows.Forms.IWin32Window owner)
        {
            return this.ShowDialog(owner);
        }

        public void Initialize(IMultipleSelectionProvider selectionProvider, Icon associatedIcon, Icon dialogIcon, 
            string stTypeName, String[] stAlreadySelected, bool bAllSelected, ISelectionConfiguration selectionConfiguration, 
            IHasAssociatedOnlineHelpTopic optOnlineHelp)
        {
            // The controller is created and initialized before the texts and selection mode are
            // set. It receives the dialog as its model listener, so it can fill the lists through
            // SetAvailableItems and SetSelectedItems.
            _multipleSelectionDialogViewListener = new MultipleSelectionDialogController(this);
            _multipleSelectionDialogViewListener.Initialize(selectionProvider, associatedIcon, stAlreadySelected, bAllSelected, selectionConfiguration);
            Initialize(dialogIcon, stTypeName, selectionConfiguration, optOnlineHelp);
        }

        /// <summary>
        /// Fills the captions from the resource format strings with the type name. The window icon
        /// changes only when one is given. The visibility of the "all" box also changes the list
        /// height in the next layout pass.
        /// </summary>
        private void Initialize(Icon dialogIcon, string stTypeName, ISelectionConfiguration selectionConfiguration, IHasAssociatedOnlineHelpTopic optOnlineHelp)
        {
            // set labels
            _labelAvailable.Text = string.Format(Strings.AvailableItems_Text, stTypeName);
            _labelSelected.Text = string.Format(Strings.SelectedItems_Text, stTypeName);
            this.Text = string.Format(Strings.SelectItems_Text, stTypeName);
            // get icon if any
            if (dialogIcon != null)
                this.Icon = dialogIcon;
            // control "all" display
            this._cbAll.Visible = selectionConfiguration.AllowAll;

            _onlineHelp = optOnlineHelp;


            // if configured, show only single selection mode
            if (selectionConfiguration.SelectionCardinality == SelectionCardinality.MaxOne && selectionConfiguration.Count == 1)
            {
                this._lbAvailableItems.SelectionMode = System.Windows.Forms.SelectionMode.One;
                this._lbSelectedItems.SelectionMode = System.Windows.Forms.SelectionMode.One;
            }
        }

        /// <summary>
        /// Initializes the Multiple Selection Dialog for display
        /// </summary>
        /// <param name="mosApplObjects">
        /// The list of available items is a collection of item instances which are owned 
        /// by a subset of all projects.
        /// </param>
        /// <param name="typeToDisplay"></param>
        /// <param name="associatedIcon"></param>
        /// <param name="dialogIcon"></param>
        /// <param name="stTypeName"></param>
        /// <param name="stAlreadySelected"></param>
        /// <param name="bAllSelected"></param>
        /// <param name="selectionConfiguration"></param>
        /// <param name="optOnlineHelp">e.g. IMetaObject[Stub]. May be null.</param>
        public void Initialize(ICollection<IMetaObjectStub> mosApplObjects, Type typeToDisplay, Icon associatedIcon, Icon dialogIcon, 
            string stTypeName, String[] stAlreadySelected, bool bAllSelected, ISelectionConfiguration selectionConfiguration, 
            IHasAssociatedOnlineHelpTopic optOnlineHelp)
        {
            // create dialog controller and initialize it with model-side objects
            _multipleSelectionDialogViewListener = new MultipleSelectionDialogController(this);
            // Same sequence as the provider overload, except that the controller receives the
            // application stubs and the type and builds the selectable items itself.
            _multipleSelectionDialogViewListener.Initialize(mosApplObjects, typeToDisplay, associatedIcon, stAlreadySelected, bAllSelected, selectionConfiguration);
            Initialize(dialogIcon, stTypeName, selectionConfiguration, optOnlineHelp);
        }

        public ICollection<IMultipleSelectionItem> GetSelectedItems()
        {
            // Null unless the dialog was closed with OK.
            return _selectedItems;
        }

        public string GetOnlineHelpKeyword()
        {
            // Without a help source there is no keyword and the result is null.
            if (_onlineHelp != null)
                return _onlineHelp.GetOnlineHelpKeyword();
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            // Takes the first non-null URL, or null when none exists or no help source was given.
            return GetOnlineHelpUrls().FirstOrDefault(url => url != null);
        }

        public IEnumerable<string> GetOnlineHelpUrls()
        {
            // Prefers the multi-URL interface. Otherwise the single URL is wrapped in a
            // one-element sequence, and an empty sequence is returned when there is no URL or no
            // help source.
            var onlineHelp2 = _onlineHelp as IHasAssociatedOnlineHelpTopic2;
            if (onlineHelp2 != null)
                return onlineHelp2.GetOnlineHelpUrls();
            if (_onlineHelp != null)
            {
                var uri = _onlineHelp.GetOnlineHelpUrl();
                return uri != null ? new[] { uri } : Enumerable.Empty<string>();
            }
            return Enumerable.Empty<string>();
        }
    }
}
