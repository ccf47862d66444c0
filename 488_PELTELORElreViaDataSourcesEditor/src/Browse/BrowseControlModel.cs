/*
 * Model behind the browse tree table; it defines four columns and owns a root node. Reload
 * rebuilds the tree from the provider's top-level variables and then from the data source object's
 * existing top-level mappings, and adds visible POU children as root rows. FillObject writes the
 * tree back into a data source object. It clones the object, gathers type information from sibling
 * data source objects, the application, the object itself and the scalar types into one
 * TypeGenerationInfo, then processes data types and top-level entries, removes unused types and
 * records an undo step. Check-state changes run through an operation that reaches the undo manager
 * only when it had an effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.DUTObject;

namespace PELTELOR.ElreVia.DataSourcesEditor.Browse
{
    internal class BrowseControlModel : AbstractTreeTableModel, IDisposable
    {
        private readonly TreeTableView _treeTableView;
        internal readonly BrowseControl _browseControl;
        internal readonly IUndoManager UndoManager;

        /// <summary>
        /// The headings, EDITABLE, RENDERERS and EDITORS are parallel arrays: index i describes
        /// column i. The constructor loops over HEADINGS.Length, so the other three arrays must be
        /// at least as long.
        /// </summary>
        private readonly static string[] HEADINGS = new string[]
        {
            Strings.Column_Variables, Strings.Column_AccessRight , Strings.Column_MaximalAccessRight, Strings.Column_Type
        };
        /// <summary>
        /// Only column 1, the access right, can be edited in place.
        /// </summary>
        private static readonly bool[] EDITABLE = new bool[] { false, true, false, false };
        private readonly static ITreeTableViewRenderer[] RENDERERS = new ITreeTableViewRenderer[]
        {
            ColoredBrowseRenderer.Singleton, AccessRightTreeTableViewRenderer.Singleton , AccessRightTreeTableViewRenderer.Singleton, LabelTreeTableViewRenderer.NormalString
        };
        private readonly static ITreeTableViewEditor[] EDITORS = new ITreeTableViewEditor[]
        {
            IconTextBoxTreeTableViewEditor.TextBox, AccessRightTreeTableViewEditor.Singleton, AccessRightTreeTableViewEditor.Singleton, TextBoxTreeTableViewEditor.TextBox
        };

        private readonly BrowseRootTreeTableNode _root;

        protected IDataModelInformation DataModelInformation
        {
            get { return _browseControl.DataModelInformation; }
        }

        public BrowseControlModel(BrowseControl browseControl, TreeTableView treeTableView, IUndoManager undoManager)
        {
            _browseControl = browseControl;
            _treeTableView = treeTableView;

            for (int i = 0; i < HEADINGS.Length; i++)
            {
                // Columns are added in array order, so each column index used elsewhere refers to
                // its position in HEADINGS.
                UnderlyingModel.AddColumn(HEADINGS[i], HorizontalAlignment.Left, RENDERERS[i], EDITORS[i], EDITABLE[i]);
            }

            _root = new BrowseRootTreeTableNode(this);

            UndoManager = undoManager;
        }

        public void Dispose()
        {
            // nothing to do as of now
        }

        /// <summary>
        /// Empties the root, then raises a structure change with no parent and index -1, which
        /// covers the whole tree rather than one node.
        /// </summary>
        internal void Clear()
        {
            _root.Clear();
            RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
        }

        /// <summary>
        /// The returned object calls BeginUpdate now and EndUpdate on Dispose, so a using block
        /// always closes the batch, even when an exception is thrown.
        /// </summary>
        private IDisposable TreeTableUpdate()
        {
            return new TreeTableViewUpdater(_treeTableView);
        }

        internal TreeTableView TTV
        {
            get { return _treeTableView; }
        }

        /// <summary>
        /// Identifies the structured view that FillTypeNamesOfApplication asks for the
        /// application's node.
        /// </summary>
        private static readonly Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"); // svl_comp_constants:: svDevices

        internal void Load()
        {
            Reload(_browseControl.DataSourceObject, _browseControl.DataModelInformation);
        }

        // zero non null references. This is done by BrowseControlModel.Load() and _browseControl.GuiBrowseButton_click()
        internal void Reload(IDataSourceObject dso, IDataModelInformation infoProvider)
        {
            // All tree changes below happen inside one view update. Exceptions are caught inside
            // the using block, so EndUpdate still runs.
            using (TreeTableUpdate())
            {
                try
                {
                    IEnumerable<IVariable> toplevelVariables = infoProvider.ToplevelVariables;
                    // One table is created per reload and handed to both refresh passes, so the
                    // second pass sees what the first one recorded.
                    Hashtable htTypesReferencedByNode = new Hashtable();
                    IEnumerable<IDataType> dataTypes = infoProvider.DataTypes;
                    LList<IBrowseSignature> internalList = new LList<IBrowseSignature>();
                    foreach (IVariable root in toplevelVariables)
                    {
                        internalList.Add(new BrowseSignature(root, infoProvider.Flags, dataTypes));
                    }

                    // The provider pass runs first and the object pass second. Then
                    // AfterUpdateSignature and UpdateVisibility run before any root rows are
                    // added.
                    _root.RefreshSignaturesHierarchically(SignatureType.FromProvider, internalList, htTypesReferencedByNode);

                    IEnumerable<IMappingInstanceBase> imappingTypeStructureds = dso.Mapping.ToplevelMappings.Mappings;
                    internalList = new LList<IBrowseSignature>();
                    foreach (IMappingInstanceBase imit in imappingTypeStructureds)
                    {
                        BrowseSignature bs = new BrowseSignature(imit, dso);
                        // Each mapping-based signature is tagged with the object's
                        // InsertBrowseResultStructured setting.
                        bs.BrowseResultWasStructured = dso.InsertBrowseResultStructured;
                        internalList.Add(bs);
                    }
                    _root.RefreshSignaturesHierarchically(SignatureType.FromObject, internalList, htTypesReferencedByNode);
                    _root.AfterUpdateSignature();

                    _root.UpdateVisibility();
                    // Nodes that are not POU nodes are always added. POU nodes are added only when
                    // IsVisible is true.
                    foreach (ITreeTableNode node in _root.POUChildren.Values)
                    {
                        if ((!(node is BrowsePouTreeTableNode)) || ((BrowsePouTreeTableNode)node).IsVisible)
                        {
                            UnderlyingModel.AddRootNode(node);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is reported instead of being thrown. Root rows added before the
                    // failure stay in the model.
                    APEnvironment.MessageService.Error(Strings.NoBrowseInformationError, "BrowseControlModel ExceptionDuringUpdate", ex);
                }
            }
        }

        /// <summary>
        /// For each scalar type name, an existing mapping type is only registered in type2Mapping.
        /// A missing one is created with the name as both arguments, added to the object, and
        /// entered in htMappingTypesToGenerate and htBrowsePouNodes as well. There is no
        /// ContainsKey check here, so none of these tables may already hold the name.
        /// </summary>
        private void FillScalarTypes(IDataSourceObject dso, TypeGenerationInfo typeGenerationInfo)
        {
            foreach (string typename in ScalarClass.AllScalarTypes)
            {
                IMappingTypeBase imtScalar = dso.Mapping.GetMappingTypeByName(typename);
                if (imtScalar == null)
                {
                    imtScalar = dso.Factory.CreateMappingTypeScalar(typename, typename);
                    dso.Mapping.AddMappingType(imtScalar);
                    typeGenerationInfo.htMappingTypesToGenerate.Add(typename, null);
                    typeGenerationInfo.htBrowsePouNodes.Add(typename, null);
                    typeGenerationInfo.type2Mapping.Add(typename, imtScalar);
                }
                else
                {
                    typeGenerationInfo.type2Mapping.Add(typename, imtScalar);
                }
            }
        }

        public void FillObjectFlat(IDataSourceObject dso)
        {
            FillObject(dso, false);
        }

        public void FillObjectStructured(IDataSourceObject dso)
        {
            FillObject(dso, true);
        }

        /// <summary>
        /// Walks the siblings of dso under mosDataSourcesObject, skipping dso itself and every
        /// object that is not a data source. Only structured and enumeration mapping types produce
        /// a type code; others give an empty string and are skipped. For each code the first
        /// mapping type seen is kept in both lookup tables, and its LocalType is marked for
        /// generation.
        /// </summary>
        private void FillTypeToMappingsOfOtherDataSourceObjects(IMetaObjectStub mosDataSourcesObject, TypeGenerationInfo typeGenerationInfo, IDataSourceObject dso)
        {
            foreach (Guid guid in mosDataSourcesObject.SubObjectGuids)
            {
                IMetaObjectStub m = APEnvironment.ObjectMgr.GetMetaObjectStub(mosDataSourcesObject.ProjectHandle, guid);
                if (typeof(IDataSourceObject).IsAssignableFrom(m.ObjectType) && guid != dso.MetaObject.ObjectGuid)
                {
                    IDataSourceObject dataSourcesObject = APEnvironment.ObjectMgr.GetObjectToRead(m.ProjectHandle, m.ObjectGuid).Object as IDataSourceObject;
                    if (dataSourcesObject != null)
                    {
                        foreach (IMappingTypeBase imtGetType in dataSourcesObject.Mapping.MappingTypes)
                        {
                            string stFullqualifiedName = string.Empty;
                            if (imtGetType is IMappingTypeStructured)
                            {
                                stFullqualifiedName = Utilities.GenerateTypeCodeOfMappingTypeStructured(imtGetType as IMappingTypeStructured);
                            }
                            else if (imtGetType is IMappingTypeEnumeration)
                            {
                                stFullqualifiedName = Utilities.GenerateTypeCodeOfMappingTypeEnumeration(imtGetType as IMappingTypeEnumeration);
                            }

                            if (!string.IsNullOrEmpty(stFullqualifiedName))
                            {
                                if (!typeGenerationInfo.type2Mapping.ContainsKey(stFullqualifiedName))
                                {
                                    typeGenerationInfo.type2Mapping.Add(stFullqualifiedName, imtGetType);
                                }

                                if (!typeGenerationInfo.type2MappingOtherDataSource.ContainsKey(stFullqualifiedName))
                                {
                                    typeGenerationInfo.type2MappingOtherDataSource.Add(stFullqualifiedName, imtGetType);
                                }

                                if (!typeGenerationInfo.htMappingTypesToGenerate.ContainsKey(imtGetType.LocalType))
                                {
                                    typeGenerationInfo.htMappingTypesToGenerate.Add(imtGetType.LocalType, null);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The comparison uses invariant culture and ignores case, so "Foo" and "FOO" are equal.
        /// </summary>
        public static bool StrEqCI(string st1, string st2)
        {
            return String.Compare(st1, st2, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        /// <summary>
        /// Predicates for Fun.Find over structured-view children: this one matches only folders by
        /// name, and ObjectHasName below matches only non-folders by name.
        /// </summary>
        private static Fun1<ISVNode, bool> FolderHasName(string stName)
        {
            return delegate(ISVNode nd) { return nd.IsFolder && StrEqCI(stName, nd.Name); };
        }

        private static Fun1<ISVNode, bool> ObjectHasName(string stName)
        {
            return delegate(ISVNode nd) { return !nd.IsFolder && StrEqCI(stName, nd.Name); }; 
        }


        /// <summary>
        /// Collects the names of DUT, POU and GVL sub-objects of the application into
        /// dutPouGvlNamesOfProject. Names that also appear as non-folder children of a folder named
        /// "DataSources_Objects" under the application node are left out. Without such a folder,
        /// every such name is added. For example, a POU "Foo" is skipped when that folder contains
        /// an entry "Foo".
        /// </summary>
        private void FillTypeNamesOfApplication(IMetaObjectStub mosDataSourcesObject, TypeGenerationInfo typeGenerationInfo)
        {
            int projectHandle = mosDataSourcesObject.ProjectHandle;
            Guid guidApplication = Common.GetApplicationGuid(projectHandle, mosDataSourcesObject.ObjectGuid);
            IMetaObjectStub application = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guidApplication);
            ISVNode nodeApplication = APEnvironment.ObjectMgr.GetStructuredView(projectHandle, GUID_SVDEVICES).GetNode(guidApplication);
            ISVNode nodeDataSources_Objects = Fun.Find(FolderHasName("DataSources_Objects"), nodeApplication.Children);

            foreach (Guid guid in application.SubObjectGuids)
            {
                IMetaObjectStub m = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
                if (typeof(IDUTObject).IsAssignableFrom(m.ObjectType) ||
                    typeof(IPOUObject).IsAssignableFrom(m.ObjectType) ||
                    typeof(IGVLObject).IsAssignableFrom(m.ObjectType))
                {
                    if (nodeDataSources_Objects == null || Fun.Find(ObjectHasName(m.Name), nodeDataSources_Objects.Children) == null)
                    {
                        typeGenerationInfo.dutPouGvlNamesOfProject.Add(m.Name, null);
                    }
                }
            }
        }

        /// <summary>
        /// Records the structured and enumeration types that dso holds before generation in
        /// type2MappingBefore, keyed by their type code. The first entry wins on a duplicate code.
        /// </summary>
        private void FillTypeToMappingsOfDataSourceObject(IDataSourceObject dso, TypeGenerationInfo typeGenerationInfo)
        {
            foreach (IMappingTypeBase tb in dso.Mapping.MappingTypes)
            {
                if (tb is IMappingTypeStructured)
                {
                    string stFullqualifiedName = Utilities.GenerateTypeCodeOfMappingTypeStructured(tb as IMappingTypeStructured);
                    if (!typeGenerationInfo.type2MappingBefore.ContainsKey(stFullqualifiedName))
                    {
                        typeGenerationInfo.type2MappingBefore.Add(stFullqualifiedName, tb);
                    }
                }
                if (tb is IMappingTypeEnumeration)
                {
                    string stFullqualifiedName = Utilities.GenerateTypeCodeOfMappingTypeEnumeration(tb as IMappingTypeEnumeration);
                    if (!typeGenerationInfo.type2MappingBefore.ContainsKey(stFullqualifiedName))
                    {
                        typeGenerationInfo.type2MappingBefore.Add(stFullqualifiedName, tb);
                    }
                }
            }
        }

        /// <summary>
        /// Flat filling clears the existing top-level mappings and hands the clone over as DsoCopy;
        /// structured filling keeps them. Either way the clone is taken before any change, so the
        /// undo action holds the prior state.
        /// </summary>
        public void FillObject(IDataSourceObject dso, bool bFillObjectStructured)
        {
            IDataSourceObject dsoOld = (IDataSourceObject)dso.Clone();
            TypeGenerationInfo typeGenerationInfo = new TypeGenerationInfo(bFillObjectStructured);

            if (!bFillObjectStructured)
            {
                dso.Mapping.ToplevelMappings.ClearMappings();
                typeGenerationInfo.DsoCopy = dsoOld;
            }

            // Stub of the parent of dso. Its sub-objects are the siblings searched for foreign
            // mapping types, and it also leads to the application.
            IMetaObjectStub mosDataSourcesObject = APEnvironment.ObjectMgr.GetMetaObjectStub(dso.MetaObject.ProjectHandle, dso.MetaObject.ParentObjectGuid);
            FillTypeToMappingsOfOtherDataSourceObjects(mosDataSourcesObject, typeGenerationInfo, dso);
            FillTypeNamesOfApplication(mosDataSourcesObject, typeGenerationInfo);
            FillTypeToMappingsOfDataSourceObject(dso, typeGenerationInfo);
            FillScalarTypes(dso, typeGenerationInfo);

            // Data types are processed before top-level entries, and unused types are removed only
            // after both steps.
            ProcessDataTypes(dso, typeGenerationInfo);
            ProcessToplevel(dso, typeGenerationInfo);

            Utilities.RemoveUnusedTypes(dso, typeGenerationInfo);

            // An undo step is recorded only when both an undo manager and an editor exist;
            // otherwise the change stays without one.
            if (UndoManager != null && _browseControl.DataSourceEditor != null)
            {
                UndoManager.AddAction(new CompleteBrowseUndoAction(_browseControl.DataSourceEditor, dsoOld, dso));
            }
        }

        internal void ProcessDataTypes(IDataSourceObject dso, TypeGenerationInfo typeGenerationInfo)
        {
            _root.ProcessDataTypes(dso, typeGenerationInfo, false);
        }

        internal void ProcessToplevel(IDataSourceObject dso, TypeGenerationInfo typeGenerationInfo)
        {
            _root.ProcessToplevel(dso, typeGenerationInfo);
        }

        /// <summary>
        /// The operation applies the new state to the nodes and records it. It is added to the undo
        /// history only when WasEffective is true, so a change that altered nothing leaves no undo
        /// entry.
        /// </summary>
        internal void SetCheckStateAction(LList<AbstractBrowseTreeTableNode> nodesToChange, CheckState newCheckState)
        {
            PerformSetAccessStateOperation acp = new PerformSetAccessStateOperation();
            acp.PerformAndRecord(newCheckState, nodesToChange);
            if (acp.WasEffective)
            {
                UndoManager.AddAction(acp);
            }
        }

        /// <summary>
        /// Looks up the raw name first and falls back to the fully qualified name. Null or empty
        /// candidates are skipped.
        /// </summary>
        internal BrowsePouTreeTableNode GetPouNode(string stRawName, string stFullQualifiedName)
        {
            BrowsePouTreeTableNode rec = GetPouNodeInternal(stRawName);

            if (rec == null)
            {
                rec = GetPouNodeInternal(stFullQualifiedName);
            }

            return rec;
        }

        private BrowsePouTreeTableNode GetPouNodeInternal(string stCandidate)
        {
            if (string.IsNullOrEmpty(stCandidate) )
            {
                return null;
            }
            // Only the last dot-separated segment is used as the key, so "App.Lib.MyPou" looks up
            // "MyPou" and a name without dots is used whole.
            string[] components = stCandidate.Split('.');
            int pouNdx = components.Length - 1;

            BrowsePouTreeTableNode resultNode;
            if (!_root.POUChildren.TryGetValue(components[pouNdx], out resultNode))
            {
                return null;
            }
            return resultNode;
        }

        #region implementation

        /// <summary>
        /// Forwards to the model held by the browse control.
        /// </summary>
        internal virtual IBrowseSignature GetTypeSignature(string stTypeId, string stFullQualifiedBaseType)
        {
            return _browseControl.Model.GetTypeSignature(stTypeId, stFullQualifiedBaseType);
        }
        #endregion
    }
    /// <summary>
    /// Calls BeginUpdate when constructed and EndUpdate when disposed. A null view is accepted, and
    /// then both calls are skipped.
    /// </summary>
    internal class TreeTableViewUpdater : IDisposable
    {
        private readonly TreeTableView _treeTableView;

        public TreeTableViewUpdater(TreeTableView _treeTableView)
        {
            this._treeTableView = _treeTableView;
            if (_treeTableView != null)
            {
                _treeTableView.BeginUpdate();
            }
        }

        public void Dispose()
        {
            if (_treeTableView != null)
            {
                _treeTableView.EndUpdate();
            }
        }
    }
}
