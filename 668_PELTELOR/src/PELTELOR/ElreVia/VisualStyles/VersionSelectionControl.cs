/*
 * Implements the version selection page for visualization styles. GetStyles scans every visual
 * manager object in the primary project and looks for newer versions of its style in the
 * repository. It groups repository styles by name and company so that all versions of a style
 * share one key. NewVersionAvailable and Initialize fill _updateInformationList, and Initialize
 * shows that list in the tree table. Save reads each SelectedUpdateVersion and rewrites the style
 * string of every matching visual manager. SetAllItemsToNewestVersion pushes every row to its
 * recommended version and reports what changed.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualStyles.Resources;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.VisualStyles
{
    /// <summary>
    /// Control class for an object in "Version Selection Dialog"
    /// </summary>
    public partial class VersionSelectionControl : UserControl, IVersionSelectionControl
    {
        /// <summary>
        /// Becomes null when the primary project has no visual manager objects and stays an empty
        /// list when none of their styles has a newer version.
        /// </summary>
        private List<UpdateInformation> _updateInformationList = new List<UpdateInformation>();

        #region IVersionSelectionControl Members

        public VersionSelectionControl()
        {
            InitializeComponent();
        }

        public bool NewVersionAvailable(bool bAutomaticCheck)
        {
            // Recomputes the list on every call. The result is true only when at least one style
            // in use has a newer repository version.
            _updateInformationList = GetStyles();

            if (_updateInformationList != null && _updateInformationList.Count > 0)
                return true;
            else
                return false;
        }

        public void Initialize()
        {
            // Reuses the list computed by NewVersionAvailable and scans again only when it is
            // missing or empty.
            if (_updateInformationList == null || _updateInformationList.Count == 0)
                _updateInformationList = GetStyles();
                
            // A null list leaves the view without a model. An empty list still builds a model,
            // which then shows the placeholder row.
            if (_updateInformationList != null)
            {
                _treeTableView.Model = new PromptUpdateModel(_updateInformationList);
                _noteLabel.Text = string.Format(Strings.VersionSelectionControlDescription, Strings.UpdateAction);
            }
        }

        public void Save()
        {
            if (_updateInformationList != null && _updateInformationList.Count > 0)
            {
                foreach (TreeTableViewNode node in _treeTableView.Nodes)
                {
                    // Ends any edit still open in the update-action cell before the selections are
                    // read from the UpdateInformation objects.
                    node.EndEdit(PromptUpdateModel.COLIDX_UPDATEACTION, false);
                }
                Dictionary<string, string> dictStyleToUpdate = new Dictionary<string, string>();
                foreach (UpdateInformation info in _updateInformationList)
                {
                    if (info.SelectedUpdateVersion != null)
                    {
                        // Maps the style string currently in use to "name, version (company)". The
                        // new string is built from the selected version and the compatible company
                        // name.
                        dictStyleToUpdate[info.StyleIdent.DisplayName] = DisplayNameHelper.BuildDisplayName(
                            info.StyleIdent.Name, StyleUtilities.GetCompanyCompatible(info.StyleIdent), info.SelectedUpdateVersion);
                    }
                }
                if (dictStyleToUpdate.Count > 0)
                {
                    List<IVisualManagerObject> listVisualManagers = GetVisualManagerObjectList();
                    foreach (IVisualManagerObject vm in listVisualManagers)
                    {
                        IVisualManagerViewSettings5 settings = vm.ViewSettings as IVisualManagerViewSettings5;
                        if (settings != null)
                        {
                            if (settings.VisualizationStyle != null)
                            {
                                // Only visual managers whose stored style string exactly equals
                                // one of the old display names are changed.
                                if (dictStyleToUpdate.ContainsKey(settings.VisualizationStyle))
                                {
                                    PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject = null;
                                    try
                                    {
                                        // Opens a writable copy and looks up the style string
                                        // stored in that copy rather than the read-only one.
                                        metaObject = APEnvironment.ObjectMgr.GetObjectToModify(vm.MetaObject.ProjectHandle, vm.MetaObject.ObjectGuid);
                                        IVisualManagerViewSettings5 settings2 = (IVisualManagerViewSettings5)(metaObject.Object as IVisualManagerObject).ViewSettings;
                                        string newIdentString = dictStyleToUpdate[settings2.VisualizationStyle];
                                        settings2.VisualizationStyle = newIdentString;
                                    }
                                    finally
                                    {
                                        // The finally block returns the object with SetObject
                                        // whenever it was obtained for modification, even if the
                                        // assignment above threw.
                                        if (metaObject != null && metaObject.IsToModify)
                                            APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public void Cancel()
        { }

        public Dictionary<string, string> SetAllItemsToNewestVersion()
        {
            Dictionary<string, string> styleToUpdateCollection = new Dictionary<string, string>();

            // Returns null both when no model exists and when no row changed, so callers cannot
            // tell these cases apart.
            if (_treeTableView.Model == null)
                return null;

            for (int i = 0; i < _treeTableView.Model.Sentinel.ChildCount; i++)
            {
                // The as-cast skips the placeholder row, which is not a PromptUpdateNode.
                PromptUpdateNode node = _treeTableView.Model.Sentinel.GetChild(i) as PromptUpdateNode;
                if (node != null)
                {
                    Version currentStyleVersion = (Version)node.GetValue(PromptUpdateModel.COLIDX_CURRENTVERSION);
                    Version recommendVersion = (Version)node.GetValue(PromptUpdateModel.COLIDX_RECOMMENDED_VERSION);
                    // Version overloads != as a value comparison, so rows already at the
                    // recommended version are skipped.
                    if (currentStyleVersion != recommendVersion)
                    {
                        if (node.SetNewestVersion() == true)
                            styleToUpdateCollection.Add(node.GetValue(PromptUpdateModel.COLIDX_STYLE)?.ToString() + ": " + currentStyleVersion.ToString(), recommendVersion.ToString());
                    }
                }
            }
            
            if (styleToUpdateCollection.Count > 0)
                return styleToUpdateCollection;
            else
                return null;
        }

        #endregion

        private string GetStyleKey(IVisualizationStyleIdentification ident)
        {
            // Leaves out the version, so every version of a style shares a key such as
            // "MyStyle\tVendor", with a tab between the two parts.
            return string.Format("{0}\t{1}", ident.Name, StyleUtilities.GetCompanyCompatible(ident));
        }
        
        private List<UpdateInformation> GetStyles()
        {
            List<UpdateInformation> updateInformationList = new List<UpdateInformation>();
            
            List<IVisualManagerObject> visuList = GetVisualManagerObjectList();
            // Returns null here instead of an empty list; Initialize relies on that difference.
            if (visuList.Count == 0)
                return null;

            Dictionary<string, List<IVisualizationStyleIdentification>> collection = new Dictionary<string, List<IVisualizationStyleIdentification>>();
            foreach (var styleIdent in Repository.Singleton.GetAllStyles())
            {
                List<IVisualizationStyleIdentification> item;
                if (!collection.TryGetValue(GetStyleKey(styleIdent), out item))
                {
                    item= new List<IVisualizationStyleIdentification>();
                    collection.Add(GetStyleKey(styleIdent), item);
                }
                item.Add(styleIdent);
            }
            
            foreach (IVisualManagerObject obj in visuList)
            {
                IVisualManagerViewSettings5 settings = obj.ViewSettings as IVisualManagerViewSettings5;
                if (settings != null && settings.VisualizationStyle != null)
                {
                    IVisualizationStyleIdentification identify;
                    if (DisplayNameHelper.TryParseDisplayName(settings.VisualizationStyle, out identify))
                        {
                        List<Version> listVersions = new List<Version>();
                        List<IVisualizationStyleIdentification> foundIdentifies;
                        if (collection.TryGetValue(GetStyleKey(identify), out foundIdentifies))
                        {
                            foreach (IVisualizationStyleIdentification ident2 in foundIdentifies)
                            {
                                // Only strictly newer versions are collected, so a style already
                                // at its newest version gets no entry.
                                if (ident2.Version > identify.Version)
                                    listVersions.Add(ident2.Version);
                            }
                            if (listVersions.Count > 0)
                            {
                                // Sorts ascending; UpdateInformation then reverses the list so the
                                // newest version comes first.
                                listVersions.Sort();
                                
                                UpdateInformation newInfo = new UpdateInformation(settings.VisualizationStyle, listVersions.ToArray()); 
                                // Several visual managers using the same style string produce a
                                // single entry, found by comparing display names.
                                if (updateInformationList.Find(temp => temp.StyleIdent.DisplayName == newInfo.StyleIdent.DisplayName) == null)
                                    updateInformationList.Add(newInfo);
                            }
                        }
                    }
                }
            }
            
            return updateInformationList;
        }

        /// <summary>
        /// gets the list of all visual manager objects contained in the primary project.
        /// The objects are not opened for modification.
        /// </summary>
        private List<IVisualManagerObject> GetVisualManagerObjectList()
        {
            // Reads every object in the primary project but loads only those whose stub type is a
            // visual manager.
            List<IVisualManagerObject> list = new List<IVisualManagerObject>();
            int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid[] objectGuids = APEnvironment.ObjectMgr.GetAllObjects(handle);
            foreach (Guid guid in objectGuids)
            {
                PELTELOR.ElreVia.Core.Objects.IMetaObjectStub lpStub = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, guid);
                if (typeof(IVisualManagerObject).IsAssignableFrom(lpStub.ObjectType))
                {
                    try
                    {
                        // Objects are opened read-only. An object that fails to load is left out
                        // of the list without any report.
                        PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(handle, guid);
                        list.Add((IVisualManagerObject)metaObject.Object);
                    }
                    catch { }
                }
            }
            return list;
        }

    }
}
