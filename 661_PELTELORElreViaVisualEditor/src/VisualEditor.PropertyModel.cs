/*
 * Connects the editor to target-constraint and hotkey providers and pushes their data into its
 * visual elements. It also finds elements by Id, Guid or reference, and cycles the selection with
 * wrap-around. It builds the property view model from the selected elements, narrowing each
 * property node's "|"-separated categories. Edits from the element list table and the property
 * view are applied to the selected elements and gathered as undoable actions. Shared state
 * includes _targetConstraints, _hotkeysProvider and _lstCategories, which PropertyRootNodes
 * refills and DefaultCategory reads. It also includes _lastPropertyViewSelectedIds, which
 * PropertyRootNodes sets and OnPropertiesChanged clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.OnlineHelp;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Views;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.OptionStorage;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.TextList;
using TreeTableModelEventArgs = PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Visual Editor Main
    /// </summary>
    public partial class VisualEditor : UserControl, IVisualEditor3, IKeyHandlingView
                                                   , IGenericInterfaceExtensionProvider, INotifyOnVisibilityChanged
                                                   , IPropertyViewModelProvider4, IPropertyViewModelProviderSaveWhenFocusedConditionally
                                                   , IVisualEditorCopyPasteCounter
    {
        #region Target handling

        /// <summary>
        /// Rebuilds all provider-derived state from scratch: the constraint array and four element
        /// lookup tables are emptied first, then each provider is sorted by the interface it
        /// implements. Every element in the flattened current list gets a RectChanged update at
        /// least once: once per constraints provider found, or once by the fallback below when
        /// there is none.
        /// </summary>
        internal void AssignAvailableTargetProviders(IAvailableTargetProvider[] providers)
        {
            // Reset first so that a provider set without a constraints provider leaves
            // _targetConstraints null.
            _targetConstraints = null;

            _htAvailableTargetVisualElements.Clear();
            _htAdditionalAvailableTargetVisualElements.Clear();
            _htNotAvailableTargetVisualElements.Clear();
            _htInverseAvailableTargetVisualElements.Clear();

            // Tracks whether the loop already refreshed the elements, so the fallback refresh
            // below runs only when no constraints provider was seen.
            bool bTargetConstraintsAssigned = false;
            List<IVisualElemTargetConstraint> lstTargetConstraints = new List<IVisualElemTargetConstraint>();

            foreach (IAvailableTargetProvider i in providers)
            {
                // The checks use else-if, so a provider that implements both interfaces is taken
                // only as the hotkeys provider. A later provider of the same kind replaces an
                // earlier one in the field.
                if (i is IAvailableHotkeysProvider)
                {
                    _hotkeysProvider = (IAvailableHotkeysProvider)i;
                }
                else if (i is IAvailableTargetConstraintsProvider)
                {
                    _targetConstraintsProvider = (IAvailableTargetConstraintsProvider)i;

                    // TargetConstraints is read only after the provider field has been assigned.
                    // With several constraints providers, the list accumulates what the property
                    // returns after each assignment.
                    lstTargetConstraints.AddRange(TargetConstraints);
                    InvalidateToolBox();
                    //Tell all visuelements about the new targetconstraints
                    IFlatVisualElementList flatList = APEnvironment.CreateFlatVisualElementWrapper();
                    flatList.Initialize(CurrentVisualElemList);
                    foreach (IVisualElem vElem in flatList)
                    {
                        vElem.Update(VisualUpdateFlags.RectChanged);
                    }
                    bTargetConstraintsAssigned = true;
                }
            }
            // Elements are still refreshed when the new provider set has no constraints provider,
            // for example after constraints have gone away.
            if (!bTargetConstraintsAssigned)
            {
                IFlatVisualElementList flatList = APEnvironment.CreateFlatVisualElementWrapper();
                flatList.Initialize(CurrentVisualElemList);
                foreach (IVisualElem vElem in flatList)
                {
                    vElem.Update(VisualUpdateFlags.RectChanged);
                }
            }

            // An empty collection leaves the field null rather than an empty array, so consumers
            // such as the offline renderer see null.
            if (lstTargetConstraints.Count > 0)
                _targetConstraints = lstTargetConstraints.ToArray();

            _offlineRenderer.TargetConstraints = _targetConstraints;
            _editorCtx = null;
        }

        internal IAvailableHotkeysProvider HotkeysProvider
        {
            get { return _hotkeysProvider; }
        }

        /// <summary>
        /// Walks the flattened element list of the given object, not the current one, and pushes
        /// editor data into each element. A null object or a null element list does nothing.
        /// </summary>
        internal void AssignToElementsForReading(IVisualObject vo)
        {
            if (vo != null && vo.VisualElemList != null)
            {
                IFlatVisualElementList flatList = APEnvironment.CreateFlatVisualElementWrapper();
                flatList.Initialize(vo.VisualElemList);
                foreach (IVisualElem vElem in flatList)
                {
                    AssignToElementForReading(vElem);
                }
            }
        }

        /// <summary>
        /// Elements implementing IVisualElem12 receive only the editor context. The others get
        /// target constraints (only when non-null and the element is IVisualElem8) and hotkey
        /// information (when the element is IVisualElem7).
        /// </summary>
        private void AssignToElementForReading(IVisualElem elem)
        {
            if (elem is IVisualElem12)
                ((IVisualElem12)elem).SetEditorContext(EditorContext);
            else
            {
                if (_targetConstraints != null && elem is IVisualElem8)
                    ((IVisualElem8)elem).SetTargetConstraints(_targetConstraints);

                if (elem is IVisualElem7)
                    ((IVisualElem7)elem).SetHotkeysInformation(_hotkeysProvider, CurrentHotkeysConfiguration);
            }
        }

        internal IHotkeysConfiguration CurrentHotkeysConfiguration
        {
            get
            {
                // Returns null when the current object does not implement IVisualObject4, so
                // callers must handle a missing configuration.
                IVisualObject4 vo = CurrentVisualObject as IVisualObject4;
                if (vo == null)
                    return null;
                return vo.Hotkeys;
            }
        }
        internal event EventHandler HotkeysReload;

        internal void RaiseHotkeysReload()
        {
            if (HotkeysReload != null)
                HotkeysReload(this, EventArgs.Empty);
        }

        /// <summary>
        /// Handles a hotkey change reported by an element. bAccessRight selects which argument
        /// object supplies the element Id and which helper update is used. Nothing happens when
        /// there is no hotkeys configuration or the element Id is not found.
        /// </summary>
        private void HandleOnVisualElementHotkeysChangedEvent(object sender, VisualElementHotkeyConfigurationChangedEventArgs e, VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights eExtended, bool bAccessRight)
        {
            IVisualObject4 vo = CurrentVisualObject as IVisualObject4;
            if (vo != null && vo.Hotkeys != null)
            {
                IVisualElem7 triggerElement = null;
                if (!bAccessRight)
                {
                    //Test if the element exists
                    triggerElement = FindElementById(e.ElementId) as IVisualElem7;
                    if (triggerElement == null)
                    {
                        return;
                    }
                }
                else
                {
                    //Test if the element exists
                    triggerElement = FindElementById(eExtended.ElementId) as IVisualElem7;
                    if (triggerElement == null)
                    {
                        return;
                    }
				}

                // The helper works on the current object's hotkeys configuration. Its Update
                // methods report whether that configuration changed and whether the element needs
                // redrawing.
                HotkeysFromElementHelper helper = new HotkeysFromElementHelper(vo.Hotkeys);
                bool bMustInvalidate;
                bool bHotkeysChanged = false;
                if (!bAccessRight)
                {
                    bHotkeysChanged = helper.Update(e, out bMustInvalidate);
                }
                else
                {
                    bHotkeysChanged = helper.UpdateWithAccessRights(eExtended, out bMustInvalidate);
                }

                // Reload, element redraw and property view refresh happen only on an actual
                // change. bMustInvalidate is ignored otherwise.
                if (bHotkeysChanged)
                {
                    RaiseHotkeysReload();

                    if (bMustInvalidate)
                        triggerElement.Update(VisualUpdateFlags.RectChanged);

                    UpdatePropertyView();
                }
            }
        }

        /// <summary>
        /// Iterates the top-level list directly rather than through the flat wrapper used
        /// elsewhere, and updates only IVisualElem7 elements. The property view is refreshed even
        /// when the list is null.
        /// </summary>
        internal void HotkeysModified()
        {
            if (CurrentVisualElemList != null)
            {
                foreach (IVisualElem elem in CurrentVisualElemList)
                {
                    if (elem is IVisualElem7)
                        elem.Update(VisualUpdateFlags.RectChanged);
                }
            }
            UpdatePropertyView();
        }
        #endregion

        #region Element search mechanism

        /// <summary>
        /// Linear search over the flattened list that returns the first element whose Guid matches,
        /// or null.
        /// </summary>
        private IVisualElem FindElementByIdentification(Guid gdIdent)
        {
            IFlatVisualElementList flatList = APEnvironment.CreateFlatVisualElementWrapper();
            flatList.Initialize(CurrentVisualElemList);

            foreach (IVisualElem vElem in flatList)
            {
                if (vElem.Identification == gdIdent)
                {
                    return vElem;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns only the element to select. When the Id belongs to a sub-element, this is the
        /// owning element, not the sub-element.
        /// </summary>
        internal IVisualElem FindElementById(int iId)
        {
            IVisualElem visualElemToSelect;
            IVisualElem visualElemContainingPosition;

            FindElementById(iId, out visualElemToSelect, out visualElemContainingPosition);
            return visualElemToSelect;
        }

        /// <summary>
        /// Scans the flattened list in order, testing first each element's own Id and then the Ids
        /// of its sub-elements. Example: if element Id 5 has sub-element Id 12, searching for 12
        /// yields element 5 to select and sub-element 12 as the containing one. The first match
        /// wins. Both outputs are null and false is returned when nothing matches.
        /// </summary>
        internal bool FindElementById(int iId, out IVisualElem visualElemToSelect, out IVisualElem visualElemContainingPosition)
        {
            IFlatVisualElementList flatList = APEnvironment.CreateFlatVisualElementWrapper();
            flatList.Initialize(CurrentVisualElemList);
            
            foreach (IVisualElem vElem in flatList)
            {
                // Check if the element itself contains the position.
                IVisualElem6 visualElemInList = vElem as IVisualElem6;
                if (visualElemInList != null && visualElemInList.Id == iId)
                {
                    visualElemToSelect = visualElemInList;
                    visualElemContainingPosition = visualElemInList;

                    return true;
                }

                // Check if the element has sub elements containing the position.
                IVisualElem8 subElems = vElem as IVisualElem8;
                if (subElems != null)
                {
                    foreach (IVisualElem tmp in subElems.GetSubElements())
                    {
                        visualElemInList = tmp as IVisualElem6;

                        if (visualElemInList != null && visualElemInList.Id == iId)
                        {
                            visualElemToSelect = vElem;
                            visualElemContainingPosition = visualElemInList;

                            return true;
                        }
                    }
                }
            }

            visualElemToSelect = null;
            visualElemContainingPosition = null;

            return false;
        }

        /// <summary>
        /// Find the element id of a Visual Element
        /// </summary>
        public int FindElementId(IVisualElem elem)
        {
            IFlatVisualElementList flatList = APEnvironment.CreateFlatVisualElementWrapper();
            flatList.Initialize(CurrentVisualElemList);

            int iElementIndex = -1;
            foreach (IVisualElem refElem in flatList)
            {
                if (elem == refElem)
                {
                    IVisualElem6 elem6 = elem as IVisualElem6;
                    if (elem6 != null)
                    {
                        return elem6.Id;
                    }
                }
            }

            return iElementIndex;
        }

        /// <summary>
        /// Find the index of a Visual Element
        /// </summary>
        public int FindElementIndex(IVisualElem elem)
        {
            IVisualElemList elemList = CurrentVisualElemList;
            for (int i = 0; i < elemList.Count; i++)
            {
                if (elem == elemList.GetVisualElem(i))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Clears the whole selection first. An index of -1 or -2 means no starting element:
        /// backward picks the last element, forward the first, and an empty list returns -1 with
        /// nothing selected.
        /// </summary>
        private int SelectNextElement(IVisualElemList elemList, int nSel, bool bBackward)
        {
            elemList.SelectAll(false);

            if (nSel == -1 || nSel == -2)
            {
                int nEleNumber = -1;
                if (bBackward)
                {
                    if (elemList.Count > 0)
                        nEleNumber = elemList.Count - 1;
                }
                else
                {
                    if (elemList.Count > 0)
                        nEleNumber = 0;
                }
                if (nEleNumber > -1)
                    elemList.GetVisualElem(nEleNumber).Selected = true;
                return nEleNumber;
            }
            else
                return SelectNextElementByIndex(elemList, nSel, bBackward);
        }

        /// <summary>
        /// Moves one step with wrap-around. With 4 elements, forward from 1 gives 2 and forward
        /// from 3 gives 0. Backward from 0 gives 3, and so does an index beyond the end. When the
        /// step lands back on the starting index, as in a one-element list, -1 is returned although
        /// that element has already been marked selected.
        /// </summary>
        private int SelectNextElementByIndex(IVisualElemList elemList, int nOwnNumber, bool bBackward)
        {
            int nSearchNumber = 0;
            int nNextNumber = -1;

            // search backwards
            if (bBackward)
            {
                nSearchNumber = nOwnNumber;
                if (nSearchNumber > elemList.Count - 1 || nSearchNumber <= 0)
                    nSearchNumber = elemList.Count - 1;
                else
                    nSearchNumber--;
                nNextNumber = nSearchNumber;
                elemList.GetVisualElem(nNextNumber).Selected = true;
            }
            // search forwards
            else
            {
                nSearchNumber = nOwnNumber;
                if (nSearchNumber >= elemList.Count - 1)
                    nSearchNumber = 0;
                else
                    nSearchNumber++;
                nNextNumber = nSearchNumber;
                elemList.GetVisualElem(nNextNumber).Selected = true;
            }

            if (nSearchNumber == nOwnNumber)
                return -1;

            elemList.GetVisualElem(nNextNumber).Selected = true;
            return nNextNumber;
        }
        #endregion

        #region Element Workspace and boundaries

        /// <summary>
        /// In online mode this reports no selection, whatever the element list holds.
        /// </summary>
        private bool HasSelectedElements()
        {
            if (IsOnline()) return false;
            return this.CurrentVisualElemList.SelectedElements.Length > 0;
        }

        #endregion

        #region IEditorView Member
        public Icon SmallIcon
        {
            get { return Icons.VisuIconSmall; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get
            {
                return DockingPosition.Document;
            }
        }

        /// <summary>
        /// Reads the first TypeGuidAttribute declared directly on VisualEditor (inherited
        /// attributes are not searched) on every access.
        /// </summary>
        public static Guid TypeGuid
        {
            get
            {
                object[] oa = typeof(VisualEditor).GetCustomAttributes(typeof(TypeGuidAttribute), false);
                TypeGuidAttribute tga = (TypeGuidAttribute)oa[0];
                return tga.Guid;
            }
        }
        #endregion

        #region IPropertyViewModelProvider3 Member

        /// <summary>
        /// Gets the model of the PropertyView
        /// </summary>
        public IPropertyViewNode[] PropertyRootNodes
        {
            // Each read rebuilds the category list and the remembered selection as side effects.
            // It yields one root node per selected element, in selection order, and filters the
            // categories of each node tree in place. With no element list or no primary project,
            // it returns an empty array and records an empty id array.
            get
            {
                ArrayList alNodes = new ArrayList();
                List<Guid> idList = new List<Guid>();
                _lstCategories.Clear();

                if (this.CurrentVisualElemList != null && ((IEngine)APEnvironment.Engine).Projects.PrimaryProject != null)
                {

                    foreach (IVisualElem selElem in this.CurrentVisualElemList.SelectedElements)
                    {
                        IPropertyViewNode pNode = (IPropertyViewNode)selElem.GetPropertyRootNode();
                        // Categories accumulate across all selected elements, so what earlier
                        // elements added affects the input-root rule for later ones.
                        FilterChildCategories((IPropertyViewNode2)pNode, _lstCategories);
                        alNodes.Add(pNode);
                        idList.Add(selElem.Identification);
                    }
                }
                IPropertyViewNode[] nodes = new IPropertyViewNode[alNodes.Count];
                alNodes.CopyTo(nodes);

                _lastPropertyViewSelectedIds = idList.ToArray();

                return nodes;
            }
        }
        
        /// <summary>
        /// Starts at the given node itself and climbs parents until a non-empty Category is found.
        /// Returns an empty string when none exists up to the root.
        /// </summary>
        private string FindParentCategory(IPropertyViewNode parentNode)
        {
            while (parentNode != null)
            {
                if (!string.IsNullOrEmpty(parentNode.Item.Category))
                {
                    return parentNode.Item.Category;
                }
                parentNode = parentNode.ParentNode;
            }
            return string.Empty;
        }

        private bool IsInputConfigurationRootNode(IPropertyViewNode node)
        {
            Debug.Assert(node != null);
            // A node counts as the input configuration root either by its name or by a string tag
            // equal to "InputConfigurationRoot".
            return (node.Item.Name == "Inputs" || (node.Item.Tag is string && (string)node.Item.Tag == "InputConfigurationRoot"));
        }

        /// <summary>
        /// Recursively narrows each child's "|"-separated categories to those found in the parent's
        /// effective category, writes the result back into the node, and collects every kept token
        /// into categories without duplicates. Example: parent "Text|Colors" and child
        /// "Colors|Position" give the child "Colors". If the parent instead had "Text", the child
        /// becomes empty. A child or effective parent category that is empty leaves the child
        /// unchanged.
        /// </summary>
        private void FilterChildCategories(IPropertyViewNode2 parentNode, List<string> categories)
        {
            if (parentNode != null)
            {
                for (int i = 0; i < parentNode.ChildCount; i++)
                {
                    IPropertyViewNode child = parentNode.GetChild(i);
                    string categoriesOfChild = child.Item.Category;
                    // Recomputed per child because an earlier recursion may rewrite categories on
                    // the path. The search begins at parentNode itself.
                    string categoriesOfParent = FindParentCategory(parentNode);
                    // The input root is filtered against "Input" only while the default category
                    // has not yet been collected. The outcome therefore depends on the order in
                    // which nodes are visited.
                    if (IsInputConfigurationRootNode(child) && !categories.Contains(SpecialVisuElemCategories.DefaultCategory))
                    {
                        categoriesOfParent = "Input";
                    }
                    // Filter categories ("|" seperated list)
                    if(parentNode != null && !string.IsNullOrEmpty(categoriesOfParent) && !string.IsNullOrEmpty(categoriesOfChild))
                    {
                        string[] arrCatChild = categoriesOfChild.Split( '|');
                        List<string> categoriesToDisplay = new List<string>();
                        foreach (string sCat in arrCatChild)
                        {
                            // This is a substring test on the parent's whole category string, not
                            // a token comparison, so a short child token matches any parent token
                            // that contains it.
                            if (categoriesOfParent.Contains(sCat))
                            {
                                categoriesToDisplay.Add(sCat);
                            }
                        }
                        if (categoriesToDisplay.Count > 0)
                        {
                            categoriesOfChild = categoriesToDisplay[0];
                            for (int j = 1; j < categoriesToDisplay.Count; j++)
                            {
                                categoriesOfChild += ("|" + categoriesToDisplay[j]);
                            }
                            // A child that kept at least one category inherits the Columns
                            // category from its parent even if it did not list Columns itself.
                            if (!categoriesToDisplay.Contains(SpecialVisuElemCategories.ColumnsCategory))
                            {
                                if (categoriesOfParent.Contains(SpecialVisuElemCategories.ColumnsCategory))
                                {
                                    categoriesOfChild += ("|" + SpecialVisuElemCategories.ColumnsCategory);
                                }
                            }
                        }
                        else
                        {
                            categoriesOfChild = "";
                        }
                        
                    }
                    if(!string.IsNullOrEmpty(categoriesOfChild))
                    {
                        foreach (string s in categoriesOfChild.Split('|'))
                        {
                            if (!categories.Contains(s))
                            {
                                categories.Add(s);
                            }
                        }
                    }
                    // Written back even when unchanged; this mutates the nodes obtained from
                    // GetPropertyRootNode. The recursion then filters grandchildren against this
                    // updated value.
                    child.Item.Category = categoriesOfChild;
                    FilterChildCategories(child as IPropertyViewNode2, categories);
                }
            }
        }

        /// <summary>
        /// The name of the property provider. A text which is displayed above the property view.
        /// </summary>
        public string ProviderName
        {
            get
            {
                // Returns the name of the first selected element in top-level order, or an empty
                // string when nothing is selected.
                for (int i = 0; i < CurrentVisualElemList.Count; i++)
                {
                    if (CurrentVisualElemList[i].Selected)
                    {
                        return CurrentVisualElemList[i].ElementName;
                    }
                }
                return "";
            }
        }


        public bool ShowExpert
        {
            get
            {
                // Expert mode is on unless the customization defines that key. Only the key's
                // presence is tested, not its value.
                return !((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("VisualEditor", "ExpertMode");
            }
        }

        public string CategoryFilter
        {
            get
            {
                // Stored in the option helper, so the filter is shared beyond this editor
                // instance.
                return OptionHelper.PropertyViewCategoryFilter;
            }
            set
            {
                OptionHelper.PropertyViewCategoryFilter = value;
            }
        }

        public IPropertyViewComparer PropertyComparer
        {
            get { return null; }
        }

        public IPropertyViewFilter PropertyFilter
        {
            get { return null; }
        }

        /// <summary>
        /// This event must be raized if the visual element list is invalid.
        /// </summary>
        public event PropertyViewModelEventHandler ChangedProperties;

        private void PropertiesChanged(PropertyViewModelEventArgs e)
        {
            if (ChangedProperties != null)
                ChangedProperties(this, e);
        }
        public string DefaultCategory
        {
            get
            {
                // Reflects the categories collected by the last PropertyRootNodes read, so it is
                // meaningful only after the root nodes have been fetched.
                if (_lstCategories != null && _lstCategories.Contains(SpecialVisuElemCategories.DefaultCategory))
                {
                    return SpecialVisuElemCategories.DefaultCategory;
                }
                return "";
            }
        }

        public PELTELOR.ElreVia.PropertyView.Controls.IPropertyNode GetPropertyRootNode()
        {
            return null;
        }

        #endregion

        #region IVisualEditor2 Member

        /// <summary>
        /// Takes the text of the new value (the input action's text for IInputActionData) and
        /// checks it case-insensitively for the currentclientid token. On a match, it asks
        /// LibraryUtility to insert the global client manager library for the owning application,
        /// using Guid.Empty when there is no owning application. Nothing happens when no replacer
        /// is available.
        /// </summary>
        private void AddVisuGlobalClientManagerLibraryIfNecessary(object oValue)
        {
            string sValue = oValue.ToString();
            if (oValue is IInputActionData)
                sValue = ((IInputActionData)oValue).InputAction.ToString();

            ITokenBasedReplacer replacer = APEnvironment.CreateTokenBasedReplacer();

            if (replacer != null && replacer.ContainsTokenInString(sValue.ToLowerInvariant(), "currentclientid"))
            {
                IMetaObjectStub applicationStub = ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).FindOwningObject(_metaObject.ProjectHandle,
                                                                                                       _metaObject.ObjectGuid,
                                                                                                       typeof(IApplicationObject));
                Guid applicationGuid = Guid.Empty;
                if (applicationStub != null)
                {
                    applicationGuid = applicationStub.ObjectGuid;
                }
                LibraryUtility.TryToInsertVisuGlobalClientManagerLibrary(_metaObject.ProjectHandle, applicationGuid);
            }
        }
        #endregion

        #region Events

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // The zoom control is disposed explicitly here alongside the designer components.
                _zoomControl.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Enables drop and wires the drag-enter, drag-over and drop handlers to the editor
        /// surface.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VisualEditor));
            this.SuspendLayout();
            // 
            // VisualEditor
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.Name = "VisualEditor";
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.OnDragOver);
            this.ResumeLayout(false);

        }


        /// <summary>
        /// Turns an edited X (column 1) or Y value from the element list into a move. The delta is
        /// the row value minus the element's current rectangle position, so only one axis changes
        /// per call. Example: rect X 100 and a row X of 130 give posX 30 and a move from (100, y)
        /// to (130, y). No action is created when the delta is zero after any device-image
        /// clamping.
        /// </summary>
        private IUndoableAction VisualElemPositionChanged(IVisualElem17 elem17, IVisualElemListNode node, int childIndex)
        {
            int posX = 0;
            int posY = 0;
            Rectangle rect = Rectangle.Empty;
            elem17.GetRect(ref rect, false, true, false);
            if (childIndex == 1) //X changed
                posX = node.Item.Position.X - rect.X;
            else //Y
                posY = node.Item.Position.Y - rect.Y;

            // When moves are limited to the device image, the delta is checked against a rectangle
            // of the device image size placed at the origin.
            if (_offlineRenderer.IsDeviceImageLimit)
            {
                Rectangle deviceRect = Rectangle.Empty;
                deviceRect.Size = _offlineRenderer.DeviceImageSize;
                posX = CheckHorizontalMoving(posX, rect, deviceRect);
                posY = CheckVerticalMoving(posY, rect, deviceRect);
            }

            if (posX != 0 || posY != 0)
            {
                return new MoveVisualElemAction(this, FindElementId(elem17), new Point(rect.X, rect.Y), new Point(rect.X + posX, rect.Y + posY));
            }
            return null;
        }

        /// <summary>
        /// Expresses a width (column 3) or height change as moving the bottom-right corner.
        /// Example: rect (10, 20, 50, 40) with a new width of 80 gives old point (60, 60) and new
        /// point (90, 60). Non-rectangle elements yield null. For rectangle elements, an action is
        /// returned even if the value did not change.
        /// </summary>
        private IUndoableAction VisualElemSizeChanged(IVisualElem17 elem17, IVisualElemListNode node, int childIndex)
        {
            if (!elem17.RectangleType)
                return null;

            Rectangle rect = Rectangle.Empty;
            elem17.GetRect(ref rect, false, true, false);

            Point oldPoint = new Point(rect.X + rect.Width, rect.Y + rect.Height);
            Point newPoint;
            if (childIndex == 3) //W changed
                newPoint = new Point(rect.X + node.Item.Position.Width, rect.Y + rect.Height);
            else //H
                newPoint = new Point(rect.X + rect.Width, rect.Y + node.Item.Position.Height);

            return new ModifyPointVisualElemAction(this, FindElementId(elem17), oldPoint, newPoint, (int)ModifiablePoints.BottomRight, oldPoint, ModifyPointAction.Normal, false); 
        }

        /// <summary>
        /// Applies a rename only to the element whose Id matches the edited row. It sends the new
        /// name as the value of child 0 of the element's property root through OnPropertiesChanged,
        /// so the rename goes through the normal property change and undo path.
        /// </summary>
        private bool VisualElemNameColumnChanged(IVisualElem17 elem17, IVisualElemListNode node)
        {
            if (elem17.Id == node.Item.Id)
            {
                //force property view to reload and reselect elements
                IPropertyViewNode2 root = (IPropertyViewNode2)elem17.GetPropertyRootNode();
                var nodesNew = new IPropertyViewNode[] {root.GetChild(0)};
                ArrayList values = new ArrayList();
                values.Add(node.Item.Name);
                PropertyViewModelEventArgs eNew = new PropertyViewModelEventArgs(nodesNew, values);
                OnPropertiesChanged(null, eNew);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only IVisualElem22 elements take part. The new order from the row is handed to the tab
        /// order entry that the manager holds for the element.
        /// </summary>
        private void VisualElemTabOrderColumnChanged(IVisualElem17 elem17, IVisualElemListNode node)
        {
            if (elem17 is IVisualElem22) {
                var newOrder = ((IVisualElemListItem4)node.Item).TabOrder;
                _tabOrderManager.GetTabOrder(elem17).ElementListValueChanged(elem17 as IVisualElem22, newOrder, true);
            }
        }

        /// <summary>
        /// Dispatches an edit in the element list table by column index and applies the edited
        /// row's value to every selected IVisualElem17. Each action is executed immediately through
        /// Redo and collected before being handed to PerformUndoActions. An empty selection does
        /// nothing.
        /// </summary>
        internal void OnElementListValueChanged(EventArgs e)
        {
            TreeTableModelEventArgs args = e as TreeTableModelEventArgs;
            IVisualElemListNode node = args.Child as IVisualElemListNode;
            IVisualElem[] elements = CurrentVisualElemList.SelectedElements;
            if (elements.Length == 0)
                return;
            
            // Column 6 is the name column, handled by VisualElemNameColumnChanged, so it requires
            // exactly one selected element.
            if((args.ChildIndex == 6 && elements.Length != 1)){
                // Renaming multiple elements not supported
                return;
            }

            List<IUndoableAction> actions = new List<IUndoableAction>();
            foreach (IVisualElem17 elem in elements.OfType<IVisualElem17>())
            {
                switch (args.ChildIndex)
                {
                    default:
                        break;
                    case 1:
                    case 2:
                        IUndoableAction action = VisualElemPositionChanged(elem, node, args.ChildIndex);
                        if (action != null)
                        {
                            action.Redo();
                            actions.Add(action);
                        }
                        break;
                    case 3:
                    case 4:
                        IUndoableAction action2 = VisualElemSizeChanged(elem, node, args.ChildIndex);
                        if (action2 != null)
                        {
                            action2.Redo();
                            actions.Add(action2);
                        }
                        break;
                    case 6:
                        // The rename was already handed to OnPropertiesChanged, so the collection,
                        // refresh and invalidation below are skipped.
                        if (VisualElemNameColumnChanged(elem, node))
                            return;
                        break;
                    case 8:
                        VisualElemTabOrderColumnChanged(elem, node);
                        break;
                }
            }
            PerformUndoActions(actions, false);
            UpdatePropertyView();
            this.Invalidate();
        }


        /// <summary>
        /// Acts only when the frame's front view is a compound visual editor wrapping this
        /// instance, so changes from the property view never reach a background editor. Pending
        /// input is finished first. If there is no object to modify, only the property view is
        /// refreshed.
        /// </summary>
        private void OnPropertiesChanged(object sender, PropertyViewModelEventArgs e)
        {
            if (!(((IEngine)APEnvironment.Engine).Frame.EditorViewInFront is ICompoundVisualEditor))
                return;
            if (!((ICompoundVisualEditor)((IEngine)APEnvironment.Engine).Frame.EditorViewInFront).VisualEditor.Equals(this))
                return;

            bool bImmediateUpdate = false;

            FinishInput();
            if (GetObjectToModify() == null)
            {
                UpdatePropertyView();
                return;
            }

            // Exceptions are reported through Debug.Assert and swallowed. The finally block always
            // invalidates the control and restores the cursor, but refreshes the property view
            // only for non-immediate updates.
            try
            {
                bImmediateUpdate = e.ImmediateUpdate;

                // Show wait cursor
                if (Form.ActiveForm != null && !bImmediateUpdate)
                    Form.ActiveForm.Cursor = Cursors.WaitCursor;

                List<IUndoableAction> actions;
                OnPropertiesChanged_UpdateElements(sender, e, bImmediateUpdate, out actions);

                if (actions.Count > 0)
                    PerformUndoActions(actions.ToArray(), false);

                // Cleared after applying, so the recorded selection no longer matches the property
                // view until the root nodes are read again.
                _lastPropertyViewSelectedIds = null;
            }
            catch (Exception ex)
            {
                Debug.Assert(false, ex.Message);
            }
            finally
            {
                // Update Property View only if not only flush
                if (!bImmediateUpdate)
                    UpdatePropertyView();
                this.Invalidate();
                if (Form.ActiveForm != null)
                    Form.ActiveForm.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Pairs the i-th element of the selection with e.Nodes[i] and e.Values[i], applying each
        /// as a single-node, single-value change. Elements are skipped during an active drag (any
        /// state other than IDLE or START), but i still advances so the pairing stays aligned.
        /// Immediate updates never produce undo entries.
        /// </summary>
        private void OnPropertiesChanged_UpdateElements(object sender, PropertyViewModelEventArgs e, bool bImmediateUpdate, out List<IUndoableAction> actions)
        {
            actions = new List<IUndoableAction>();
            IEnumerable<IVisualElem> selection = GetPropertiesChangedSelection();
            int i = 0;

            foreach (IVisualElem elem in selection)
            {

                if (_dragInfo.ObjectDrag == DragType.IDLE || 
                    _dragInfo.ObjectDrag == DragType.START)
                {
                    Debug.Assert(i < e.Nodes.Length && i < e.Values.Count, "The node and value count must be the same as the selection count");

                    // Get the old rect.
                    Rectangle oldRect = Rectangle.Empty;
                    // The rectangle is captured before the change so the position check below can
                    // compare old and new bounds.
                    elem.GetRect(ref oldRect, true, false);
                    IPropertyViewNode[] nodes = new IPropertyViewNode[1];
                    nodes[0] = e.Nodes[i];

                    ArrayList values = new ArrayList();
                    values.Add(e.Values[i]);

                    //Add VisuGlobalClientManagerLibrary if variable currentClinetId is used
                    foreach (object value in values)
                    {
                        AddVisuGlobalClientManagerLibraryIfNecessary(value);
                    }

                    // Changes are applied, invalidation is belonging to that.
                    ArrayList oldValues = elem.PropertiesChanged(nodes, values);
                    elem.UpdateChanges();

                    // The objects must have been changed.
                    if (oldValues != null && oldValues.Count > 0 && !bImmediateUpdate)
                    {
                        IUndoableAction action = new PropertiesChangedVisualElemAction(this, FindElementId(elem), nodes, oldValues, values, true);
                        actions.Add(action);
                    }

                    // Runs for every applied change, including immediate updates, and may add
                    // further actions to the same list.
                    OnPropertiesChanged_CheckElementPosition(sender, bImmediateUpdate, elem, values, oldRect, actions, nodes);

                    // Called after the position check for each element whose change was applied.
                    OnPropertiesChanged_UpdateTableElement(elem);

                }
                i++;
            }
        }
        #endregion
    }
}
