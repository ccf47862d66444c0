/*
 * Edits a property-view cell by opening a modal dialog in which the user picks objects of a
 * configured type. It then stores the choice as a comma-separated list of names or as the
 * ALL_VALUE marker. BeginEdit parses the current value and checks whether the visual element has a
 * data source set. It then finds the application to search, either from the element's description
 * tree or from the applications that own the edited object. It runs the dialog and packs the
 * result into a SelectionContainingControl. Because BeginEdit sets bEditComplete, the property
 * view hands that control straight to AcceptEdit, which turns the result back into a string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.Drawing;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ObjectManager;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Object
{
    /// <summary>
    /// Editor to be used for property view in the visual editor, to select objects for visualizaiton out of the application
    /// </summary>
    internal sealed class MultiSelectionDialogEditor : IPropertyViewEditor
    {

        /// <summary>
        /// Value to use instead of a list, when all items shall be selected.
        /// </summary>
        internal const string ALL_VALUE = "__All";

        /// <summary>
        /// Set once in the constructor and read by every BeginEdit call; when
        /// _stAdditionalParameters has exactly two entries, its second entry decides between single
        /// and multiple selection.
        /// </summary>
        private System.Type _typeForDialog;
        private System.Drawing.Icon _icon;
        private string _stTypeName;
        private int _iProjectHandle;
        private Guid _owningObjectGuid;
        private GenericVisualElem _genericVisualElem;
        private string[] _stAdditionalParameters;
        /// <summary>
        /// Only when this is true does BeginEdit look at the element's m_sDatasource member and
        /// possibly switch to the data-source provider.
        /// </summary>
        private bool _bOptionalDataSource;
        private string _stRequiredFeatureInDatasource;

        internal MultiSelectionDialogEditor(Type typeForDialog, System.Drawing.Icon icon, string stTypeName, int iProjectHandle,
            Guid owningObjectGuid,
            GenericVisualElem genericVisualElem,
            string[] stAdditionalParameters,
            bool bOptionalDataSource, string stRequiredFeatureInDatasource)
        {
            this._typeForDialog = typeForDialog;
            this._icon = icon;
            this._stTypeName = stTypeName;
            this._iProjectHandle = iProjectHandle;
            this._owningObjectGuid = owningObjectGuid;
            this._genericVisualElem = genericVisualElem;
            this._stAdditionalParameters = stAdditionalParameters;
            this._bOptionalDataSource = bOptionalDataSource;
            this._stRequiredFeatureInDatasource = stRequiredFeatureInDatasource;
        }

        #region Implementation of IPropertyViewEditor

        /// <summary>
        /// Beginning editing
        /// </summary>
        /// <param name="nodeDescription">node of that property shall be edited</param>
        /// <param name="nColumnIndex">index of the column that shall be edited</param>
        /// <param name="cImmediate">cImmediate entry</param>
        /// <param name="bEditComplete">out parameter to indicate if editing shall be completed now.  In this case the control is not opened for editing, but AcceptEdit is called</param>
        /// <returns>The Control for editing the element in the passsed column.  The control returned is not initialized and the value of the property view has to be written into the control in this method itself.  If the passed nodeDescription belongs to a property that is not able of editing on the passed column, null is to be returned.  If the control is initialized by cImmediate, used as Key SENDMESSAGE is to be send.  This message is used to set the focus to the new created edit control.</returns>
        public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            // EditorType attribute value searched for in the element's description tree; it
            // becomes "Application2" when a data source is set, so a different node supplies the
            // application.
            String stApplicationEditorAttribute = "Application";
            bool bDatasourceActive = false;
            String stStringValueOfDataSource = null;

            String stApplicationName = null;

            if (this._bOptionalDataSource)
            {
                IVisualElemMember datasourceElement = this._genericVisualElem.GetVisualElemMember("m_sDatasource");
                if (null != datasourceElement)
                {
                    if (null != datasourceElement.Value)
                    {
                        // A value that is not a string becomes null through 'as', so it leaves the
                        // data source inactive just like an empty string does.
                        stStringValueOfDataSource = datasourceElement.Value as String;
                        bDatasourceActive = !String.IsNullOrEmpty(stStringValueOfDataSource);
                    }
                }

                if (bDatasourceActive)
                {
                    stApplicationEditorAttribute = "Application2";
                }
            }

            IMultipleSelectionDialog3 multipleSelectionDialog = APEnvironment.CreateMultipleSelectionDialog();

            string[] aSelectedNames = null;
            bool bAllSelected = false;
            // The stored value is either ALL_VALUE or names separated by commas, for example "A, B
            // ,C", which becomes ["A","B","C"] after trimming; a null value preselects nothing.
            if (null != nodeDescription.Value)
            {
                string s = nodeDescription.Value.ToString();
                if (ALL_VALUE.Equals(s))
                {
                    bAllSelected = true;
                }
                else
                {
                    aSelectedNames = s.Split(new char[] { ',' });
                    for (int i = 0; i < aSelectedNames.Length; i++)
                    {
                        aSelectedNames[i] = aSelectedNames[i].Trim();
                    }
                }
            }

            System.Drawing.Icon appIcon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.VisualEditorSmall.ico");

            List<IMetaObjectStub> metaObjects = null;
            IMetaObjectStub directObjectRef = null;

            {
                // Takes the first node, in depth-first order, whose EditorType attribute matches;
                // null means no application node exists.
                ITypeNode aApplicationTypeNode = this.GetApplicationTypeNode(this._genericVisualElem.DescriptionTree, stApplicationEditorAttribute);
                if (null != aApplicationTypeNode)
                {
                    IBasicTypeNode aBasicTypeNode = aApplicationTypeNode as IBasicTypeNode;

                    if (null != aBasicTypeNode)
                    {
                        // The node holds either a NameGuidObject that references an application
                        // directly or a plain name; the plain name is kept only when a data source
                        // is active, because only the data-source provider uses it.
                        NameGuidObject sngValue = aBasicTypeNode.Value as NameGuidObject;
                        if (null == sngValue)
                        {
                            if (bDatasourceActive)
                            {
                                stApplicationName = aBasicTypeNode.Value as String;
                            }
                        }
                        else
                        {
                            Guid guidOfApplication = Guid.Empty;
                            // A Guid.Empty reference counts as no application chosen, so
                            // directObjectRef stays null and the search below uses the owning
                            // applications instead.
                            if (!guidOfApplication.Equals(sngValue.Guid))
                            {
                                directObjectRef = APEnvironment.ObjectMgr.GetMetaObjectStub(this._iProjectHandle, sngValue.Guid);
                            }
                        }
                    }
                }
            }

            // Without a direct reference, every application object that owns the edited object is
            // searched; with one, the list holds just that application.
            if (null == directObjectRef)
            {
                metaObjects = APEnvironment.ObjectMgrUtilities.FindOwningObjects(this._iProjectHandle, this._owningObjectGuid, typeof(IApplicationObject));
            }
            else
            {
                metaObjects = new List<IMetaObjectStub>();
                metaObjects.Add(directObjectRef);
            }

            ISelectionConfiguration selectionConfig = null;

            // Single selection is used only when the parameters are exactly [guid,
            // "SingleSelection"], for example from an editor type of
            // "MultiSelectionDialog;<guid>;SingleSelection"; any other shape gives multiple
            // selection.
            if (null != this._stAdditionalParameters
                && 2 == this._stAdditionalParameters.Length
                && "SingleSelection".Equals(this._stAdditionalParameters[1]))
            {
                selectionConfig = new SingleSelectionConfiguration();
            }
            else
            {
                selectionConfig = new MultiSelectionConfiguration();
            }

            // Returning null tells the property view that the cell cannot be edited; this happens
            // when no application could be found.
            if (null == metaObjects
                || 0 == metaObjects.Count)
            {
                return null;
            }

            IHasAssociatedOnlineHelpTopic helpTopicProvider = null;

            // Only trend recording types get a help topic; for every other type the dialog gets
            // null.
            if (typeof(ITrendRecordingObject2).IsAssignableFrom(this._typeForDialog))
            {
                helpTopicProvider = new TrendRecordingOnlineHelpTopics();
            }


            // The provider is chosen in order: data source first, then alarm class or alarm group
            // types; otherwise the dialog lists the objects of _typeForDialog found in metaObjects
            // itself.
            if (bDatasourceActive)
            {
                DataSourceMultipleSelectionProvider selectionProvider = new DataSourceMultipleSelectionProvider(stStringValueOfDataSource, stApplicationName, this._stRequiredFeatureInDatasource, this._typeForDialog, metaObjects);
                multipleSelectionDialog.Initialize(selectionProvider, this._icon, appIcon, this._stTypeName, aSelectedNames, bAllSelected, selectionConfig, helpTopicProvider);
            }
            else if (typeof(IAlarmClassObject).IsAssignableFrom(this._typeForDialog) || typeof(IAlarmGroupObject).IsAssignableFrom(this._typeForDialog))
            {
                AlarmConfigMultipleSelectionProvider selectionProvider = new AlarmConfigMultipleSelectionProvider(this._typeForDialog, metaObjects);
                multipleSelectionDialog.Initialize(selectionProvider, this._icon, appIcon, this._stTypeName, aSelectedNames, bAllSelected, selectionConfig, helpTopicProvider);
            }
            else
            {
                multipleSelectionDialog.Initialize(metaObjects, this._typeForDialog, this._icon, appIcon, this._stTypeName, aSelectedNames, bAllSelected, selectionConfig, helpTopicProvider);
            }

            // Tells the property view not to open the returned control but to call AcceptEdit with
            // it right away.
            bEditComplete = true;

            // ShowDialog blocks until the user closes the dialog; the result, the selected items
            // and the all flag are read before Dispose, so AcceptEdit does not need the dialog.
            SelectionContainingControl selectionContainingControl = new SelectionContainingControl(multipleSelectionDialog.ShowDialog(APEnvironment.Engine.Frame.Form), multipleSelectionDialog.GetSelectedItems(), multipleSelectionDialog.AllSelected);
            ((IDisposable)multipleSelectionDialog).Dispose();

            
            return selectionContainingControl;


        }

        /// <summary>
        /// End editing
        /// </summary>
        /// <param name="nodeDescription">node of that property that was edited</param>
        /// <param name="control">The <b>edit control</b> that was innstantiated by BeginEdit.  The control has to be casted to the needed type first.</param>
        /// <returns>The new value that was entered in the control.  The type has to be fit to the node description type, as the value is to be written into that node after AcceptEdit has been finished.if cancelled, nodeDescription.Value is to be returned</returns>
        public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            // Cancel returns the old value unchanged, "all" gives ALL_VALUE, and otherwise the
            // names are joined with ", ". Items X and Y give "X, Y", which BeginEdit later splits
            // and trims back. A null collection or an unknown control type gives an empty string.
            StringBuilder stringValue = new StringBuilder();
            if (control is SelectionContainingControl)
            {
                SelectionContainingControl cont = (SelectionContainingControl)control;
                if (DialogResult.Cancel == cont.DialogResult)
                {
                    return nodeDescription.Value;
                }
                else if (cont.AllSelected)
                {
                    stringValue.Append(ALL_VALUE);
                }
                else
                {
                    ICollection<IMultipleSelectionItem> collMultipleSelectionItems = cont.SelectedItems;
                    if (null != collMultipleSelectionItems)
                    {
                        foreach (IMultipleSelectionItem item in collMultipleSelectionItems)
                        {
                            if (0 < stringValue.Length)
                            {
                                stringValue.Append(", ");
                            }
                            stringValue.Append(item.Name);
                        }
                    }
                }
            }
            else if (control is TextBox)
            {
                TextBox tb = (TextBox)control;
                stringValue.Append(tb.Text);
            }
            return stringValue.ToString();
        }

        /// <summary>
        /// One click editing
        /// </summary>
        /// <param name="nodeDescription">node of that property that shall be edited</param>
        /// <param name="nColumnIndex">index of the column that shall be edited</param>
        /// <returns>True, if one-click-editing is supported</returns>
        public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            // One click on any node or column opens the dialog.
            return true;
        }

        #endregion

        /// <summary>
        /// Searches the top-level nodes in order and returns the first match found in any of them,
        /// or null if none matches.
        /// </summary>
        private ITypeNode GetApplicationTypeNode(ITypeNodeTree typeNodeTree, String stApplicationEditorAttribute)
        {
            ITypeNode appTypeNode = null;
            foreach (ITypeNode node in typeNodeTree.TypeNodes)
            {
                appTypeNode = GetApplicationTypeNode(node, stApplicationEditorAttribute);
                if (null != appTypeNode)
                {
                    break;
                }
            }
            return appTypeNode;
        }

        /// <summary>
        /// Pre-order depth-first search: the node itself is tested first, then each child from left
        /// to right, and the search stops at the first match.
        /// </summary>
        private ITypeNode GetApplicationTypeNode(ITypeNode typeNode, String stApplicationEditorAttribute)
        {
            ITypeNode appTypeNode = null;
            if (typeNode.Attributes.HasAttribute("EditorType") && stApplicationEditorAttribute.Equals(typeNode.Attributes.GetAttributeValue("EditorType")))
            {
                appTypeNode = typeNode;
            }

            if (null == appTypeNode)
            {
                int iChildCount = typeNode.ChildCount;
                int i = 0;
                bool bFound = false;
                while (i < iChildCount && !bFound)
                {
                    ITypeNode childTypNode = typeNode.GetChild(i);
                    appTypeNode = GetApplicationTypeNode(childTypNode, stApplicationEditorAttribute);
                    if (null == appTypeNode)
                    {
                        ++i;
                    }
                    else
                    {
                        bFound = true;
                    }
                }
            }

            return appTypeNode;
        }

        /// <summary>
        /// Supplies no keyword and a fixed help URL for the trend recording selection dialog.
        /// </summary>
        private class TrendRecordingOnlineHelpTopics : IHasAssociatedOnlineHelpTopic
	    {
		    #region IHasAssociatedOnlineHelpTopic Members

            public string GetOnlineHelpKeyword()
            {
	      	    return null;
            }
            	
            public string GetOnlineHelpUrl()
            {
                return "core_visualization.chm::/_visu_dlg_trend_select_trend_recording.htm";
            }
	
	        #endregion
        }


        /// <summary>
        /// At least one item must be chosen, an empty selection is refused, and the "all" option is
        /// offered.
        /// </summary>
        private class MultiSelectionConfiguration : ISelectionConfiguration
        {
            #region ISelectionConfiguration Members

            public SelectionCardinality SelectionCardinality
            {
                get { return SelectionCardinality.atLeast1; }
            }

            public bool AllowEmptySelection
            {
                get { return false; }
            }

            public int Count
            {
                get { return 0; }
            }

            public bool AllowAll
            {
                get { return true; }
            }

            #endregion
        }

        /// <summary>
        /// Exactly one item must be chosen (Count 1), and the "all" option is not offered.
        /// </summary>
        private class SingleSelectionConfiguration : ISelectionConfiguration
        {
            #region ISelectionConfiguration Members

            public SelectionCardinality SelectionCardinality
            {
                get { return SelectionCardinality.exactly; }
            }

            public bool AllowEmptySelection
            {
                get { return false; }
            }

            public int Count
            {
                get { return 1; }
            }

            public bool AllowAll
            {
                get { return false; }
            }

            #endregion
        }

        /// <summary>
        /// Carries the dialog's outcome from BeginEdit to AcceptEdit; it is not opened for editing,
        /// because bEditComplete is set.
        /// </summary>
        private class SelectionContainingControl : Control
        {

            private ICollection<IMultipleSelectionItem> _selectedItems;
            private bool _bAllSelected;
            private DialogResult _dialogResult;

            internal SelectionContainingControl(DialogResult dialogResult, ICollection<IMultipleSelectionItem> selectedItems, bool bAllSelected)
            {
                this._dialogResult = dialogResult;
                this._selectedItems = selectedItems;
                this._bAllSelected = bAllSelected;
            }

            internal ICollection<IMultipleSelectionItem> SelectedItems
            {
                get { return this._selectedItems; }
            }

            internal bool AllSelected
            {
                get { return this._bAllSelected; }
            }

            internal DialogResult DialogResult
            {
                get { return this._dialogResult; }
            }
        }


    }
}
