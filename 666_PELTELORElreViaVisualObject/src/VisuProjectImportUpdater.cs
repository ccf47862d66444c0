/*
 * Brings imported visualizations up to date with the libraries of the importing project. Callers
 * register visualization GUIDs and then call ExecuteUpdates. That call first maps each
 * visualization name found in a library project to the library's namespace. It then rewrites frame
 * references to namespace-qualified names and copies their parameter values onto the current
 * interface. Language-model updates stay suppressed during those edits and run once per
 * visualization at the end. The VisuDialogs library is added if any input action references it.
 * Separately, the constructor hooks a one-shot handler that runs another updater over every
 * visualization once lazy libraries have loaded.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    internal class VisuProjectImportUpdater
    {
        private int _nImportingProjectHandle;
        private List<Guid> _lstVisusToCheck = new List<Guid>();
        /// <summary>
        /// Maps a visualization name to the namespace of the library that defines it, ignoring
        /// case. When two libraries define the same name, the one processed last wins.
        /// </summary>
        private Dictionary<string, string> _dictVisuName2Namespace = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Set by CheckForNecessaryLibraries and read after the update loop, so the library is
        /// loaded at most once per run.
        /// </summary>
        private bool _bHaveToAddVisuDialogs = false;

        public VisuProjectImportUpdater(int nImportingProjectHandle)
        {
            _nImportingProjectHandle = nImportingProjectHandle;
            // The handler removes itself after its first call, so it runs only once per instance.
            APEnvironment.LanguageModelMgr.AfterLazyLibraryLoad += OnAfterLazyLibraryLoad;
        }

        private void OnAfterLazyLibraryLoad(object sender, EventArgs e)
        {
            // at this point the project is opened and consistent
            if (APEnvironment.ObjectMgr.ExistsProject(_nImportingProjectHandle))
            {
                var task = new TextListSupport.EnumInVisuProjectImportUpdater(_nImportingProjectHandle);
                
                // Covers every object in the project, not just the GUIDs registered through
                // AddVisualization.
                foreach (Guid gdVisu in APEnvironment.ObjectMgr.GetAllObjects(_nImportingProjectHandle))
                {
                    IMetaObjectStub visu = APEnvironment.ObjectMgr.GetMetaObjectStub(_nImportingProjectHandle, gdVisu);
                    if (typeof (IVisualObject).IsAssignableFrom(visu.ObjectType))
                    {
                        task.AddVisualization(visu.ObjectGuid);
                    }
                }

                task.ExecuteUpdates();
            }


            // Unsubscribes even when the project no longer exists.
            APEnvironment.LanguageModelMgr.AfterLazyLibraryLoad -= OnAfterLazyLibraryLoad;
        }

        public void AddVisualization(Guid gdVisualization)
        {
            _lstVisusToCheck.Add(gdVisualization);
        }

        /// <summary>
        /// The order matters. The name map must be filled before the frames are rewritten, and
        /// language-model updates must follow the edits made while those updates were suppressed.
        /// </summary>
        public void ExecuteUpdates()
        {

            FillAvailableLibVisualizations();

            DoExecuteUpdates();

            DoUpdateLanguageModel();
        }

        private void DoUpdateLanguageModel()
        {
            foreach (Guid gdVisu in _lstVisusToCheck)
           {
               APEnvironment.Engine.UpdateLanguageModel(_nImportingProjectHandle, gdVisu);
           }

        }

        /// <summary>
        /// If one visualization fails, it is skipped and the loop continues. The inner finally
        /// still writes back any object that was opened, and the outer finally always balances
        /// BeginSuppressUpdateLanguageModel.
        /// </summary>
        private void DoExecuteUpdates()
        {
            try
            {
                ((IEngine10)APEnvironment.Engine).BeginSuppressUpdateLanguageModel();

                foreach (Guid gdVisu in _lstVisusToCheck)
                {
                    IMetaObject meta = null;
                    try
                    {
                        meta = APEnvironment.ObjectMgr.GetObjectToModify(_nImportingProjectHandle, gdVisu);
                        UpdateVisualization((IVisualObject)meta.Object);
                    }
                    catch
                    {
                        continue;
                    }
                    finally
                    {
                        if (meta != null)
                            APEnvironment.ObjectMgr.SetObject(meta, true);
                    }
                }
            }
            finally
            {
                ((IEngine10)APEnvironment.Engine).EndSuppressUpdateLanguageModel();
            }

            // Runs after suppression has ended and after all visualizations are processed.
            if (_bHaveToAddVisuDialogs)
            {
                AddVisuDialogsLibrary();
            }
        }

        private void AddVisuDialogsLibrary()
        {

            string stResolution = "VisuDialogs, * (System)";
            // Loads the library into the first application object found, or with Guid.Empty if the
            // project has none.
            APEnvironment.LibraryLoader.LoadPlaceholderLibrary("VisuDialogs", stResolution, _nImportingProjectHandle, FindApplicationGuid(), Guid.Empty, false);
        }

        /// <summary>
        /// Returns the first application object in enumeration order.
        /// </summary>
        private Guid FindApplicationGuid()
        {
            foreach (Guid gdObj in APEnvironment.ObjectMgr.GetAllObjects(_nImportingProjectHandle))
            {
                var meta = APEnvironment.ObjectMgr.GetMetaObjectStub(_nImportingProjectHandle, gdObj);
                if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(meta.ObjectType))
                {
                    return gdObj;
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Moves the first library manager without a parent object to the end of the list.
        /// FillAvailableLibVisualizations keeps the first namespace it sees, so managers under an
        /// object take precedence over that top-level one.
        /// </summary>
        private List<ILibManObject> BuildLibraryManagerList()
        {
            List<ILibManObject> exisitingLibs = new List<ILibManObject>();
            foreach (Guid gdLibMan in APEnvironment.ObjectMgr.GetAllObjects(_nImportingProjectHandle))
            {
                var meta = APEnvironment.ObjectMgr.GetMetaObjectStub(_nImportingProjectHandle, gdLibMan);
                if (typeof(ILibManObject).IsAssignableFrom(meta.ObjectType))
                {
                    var libman = (ILibManObject)APEnvironment.ObjectMgr.GetObjectToRead(_nImportingProjectHandle, gdLibMan).Object;
                    exisitingLibs.Add(libman);
                }
            }

            foreach (var libman in exisitingLibs)
            {
                if (libman.MetaObject.ParentObjectGuid == Guid.Empty)
                {
                    exisitingLibs.Remove(libman);
                    exisitingLibs.Add(libman);
                    // Needed because the list was just changed. Letting the foreach advance would
                    // make its enumerator throw InvalidOperationException.
                    break;
                }
            }

            return exisitingLibs;
        }

        private static IVisualizationNode[] FindAllVisualizationNodes(ITypeNode[] roots)
        {
            List<IVisualizationNode> lVisNodes = new List<IVisualizationNode>();
            foreach (var root in roots)
            {
                FindAllVisualizationNodesRec(root, lVisNodes);
            }
            return lVisNodes.ToArray();
        }

        /// <summary>
        /// Depth-first walk that adds a node before its children, so visualization nodes nested
        /// inside other ones are collected too.
        /// </summary>
        private static void FindAllVisualizationNodesRec(ITypeNode root, List<IVisualizationNode> lVisNodes)
        {
            if (root is IVisualizationNode)
            {
                lVisNodes.Add((IVisualizationNode)root);
            }

            foreach (object o in root)
            {
                FindAllVisualizationNodesRec((ITypeNode)o, lVisNodes);
            }
        }

        /// <summary>
        /// The asserts require the object to be open for modification, because frame references and
        /// parameters are changed in place.
        /// </summary>
        private void UpdateVisualization(IVisualObject vobj)
        {
            Debug.Assert(vobj != null, "vobj != null");
            Debug.Assert(vobj.MetaObject != null, "vobj.MetaObject != null");
            Debug.Assert(vobj.MetaObject.IsToModify, "vobj.MetaObject.IsToModify");
            
            foreach (IVisualElem e in vobj.VisualElemList)
            {
                if (e.IsFrame)
                {
                    IVisualFrameInfo3 fi = e.FrameInformation as IVisualFrameInfo3;
                    if (fi != null)
                    {
                        string[] newVisus = new string[fi.ContainedVisualizations.Length];
                        bool bChanged = false;
                        for (int i = 0; i < fi.ContainedVisualizations.Length; i++)
                        {
                            string stShortName, stVisu = fi.ContainedVisualizations[i];
                            if (_dictVisuName2Namespace.TryGetValue(stVisu, out stShortName))
                            {
                                // Example: a frame reference "Main" with namespace "Lib" in the
                                // map becomes "Lib.Main".
                                stVisu = string.Format("{0}.{1}", stShortName, stVisu);
                                bChanged = true;
                            }
                            newVisus[i] = stVisu;
                        }

                        if (bChanged)
                        {
                            fi.UpdateReferenceNames(newVisus);
                            UpdateFrameElementAssignments(vobj, e);
                        }
                    }
                }

                // Runs for every element, not only frames.
                CheckForNecessaryLibraries(e);
            }
        }

        /// <summary>
        /// For each visualization node that supports IVisualizationNode4, builds a copy with the
        /// current children. It then copies each original basic-type child's value onto the first
        /// current child with the same case-sensitive name, or onto the renamed pair matched by
        /// IsSpecialSM3NodeToUpdate. The children are written back only when a value was copied.
        /// </summary>
        private static void UpdateFrameElementAssignments(IVisualObject vobj, IVisualElem elem)
        {
            // update parameter assignement
            IVisualizationNode[] visual_nodes = FindAllVisualizationNodes(elem.DescriptionTree.TypeNodes);
            bool bParametersUpdated = false;
            foreach (IVisualizationNode visualizationNode in visual_nodes)
            {
                IVisualizationNode4 recentVisualNode = visualizationNode as IVisualizationNode4;
                if (recentVisualNode != null)
                {
                    IVisualizationNode2 recent =
                        recentVisualNode.GetDuplicateWithRecentChildren(vobj.MetaObject.ProjectHandle, vobj.MetaObject.ParentObjectGuid);

                    foreach (ITypeNode typeNodeOriginal in visualizationNode)
                    {
                        if (typeNodeOriginal is IBasicTypeNode)
                        {
                            IBasicTypeNode btn = (IBasicTypeNode)typeNodeOriginal;
                            foreach (ITypeNode typeNodeRecent in recent)
                            {
                                if (typeNodeRecent is IBasicTypeNode)
                                {
                                    IBasicTypeNode btnRecent = (IBasicTypeNode)typeNodeRecent;
                                    if (btnRecent.Name == btn.Name ||
                                        IsSpecialSM3NodeToUpdate(btn, btnRecent))
                                    {
                                        btnRecent.Value = btn.Value;
                                        bParametersUpdated = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (bParametersUpdated)
                    {
                        recentVisualNode.UpdateChildren(recent, elem);
                    }
                }
            }
        }

        /// <summary>
        /// Treats an imported "m_input_startup" parameter as the current "m_startup", ignoring
        /// case, so its value carries over.
        /// </summary>
        static private bool IsSpecialSM3NodeToUpdate(IBasicTypeNode btnImported, IBasicTypeNode btnNew)
        {
            Debug.Assert(btnImported != null);
            Debug.Assert(btnNew != null);

            //see SM3_VisuObjEnum_DataTransfer.SM3_VO_WC: FENVAVEL-38151
            return btnImported.Name.Equals("m_input_startup", StringComparison.OrdinalIgnoreCase) &&
                btnNew.Name.Equals("m_startup", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Stops checking once the flag is set. Elements that support IVisualElem8 supply their
        /// input events directly, and all others use their input configuration.
        /// </summary>
        private void CheckForNecessaryLibraries(IVisualElem elem)
        {
            Debug.Assert(elem != null, "elem != null");
            if (_bHaveToAddVisuDialogs)
                return;

            IInputEvent[] events;
            var el8 = elem as IVisualElem8;
            if (el8 != null)
            {
                events = el8.InputEvents;
            }
            else
                events = elem.InputConfiguration.InputEvents;

            foreach (IInputEvent ie in events)
            {
                foreach (IInputAction ia in ie.Actions)
                {
                    IInputActionReferencesVisualizations iact = ia as IInputActionReferencesVisualizations;
                    if (iact != null && iact.ReferencedVisuNames != null)
                    {
                        foreach (string st in iact.ReferencedVisuNames)
                        {
                            // Matches by prefix, ignoring case, so for example "VisuDialogs.Login"
                            // sets the flag.
                            if(st != null && st.ToLowerInvariant().StartsWith("visudialogs"))
                            {
                                _bHaveToAddVisuDialogs = true;
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The first pass maps each library namespace to a loaded project handle. Null namespaces
        /// are skipped, and the first resolvable entry for a namespace wins. An unresolved item
        /// does not block a later item with the same namespace. The second pass records every
        /// visualization in those projects under its namespace.
        /// </summary>
        private void FillAvailableLibVisualizations()
        {
            Dictionary<string, int> dictId2Handle = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            List<ILibManObject> allLibMans = BuildLibraryManagerList();
            Debug.Assert(allLibMans != null, "allLibMans != null");

            foreach (ILibManObject libman in allLibMans)
            {
                foreach (ILibManItem lmi in libman.GetAllLibraries(false))
                {
                    if (lmi.Namespace == null || dictId2Handle.ContainsKey(lmi.Namespace))
                        continue;

                    int nHandle = GetProjectHandleByLibManItem(lmi);
                    if (nHandle >= 0)
                    {
                        dictId2Handle.Add(lmi.Namespace, nHandle);
                    }
                }
            }

            foreach (KeyValuePair<string, int> kvId2Handle in dictId2Handle)
            {
                int nProjHandle = kvId2Handle.Value;
                string stNamespace = kvId2Handle.Key;

                foreach (Guid gdObj in APEnvironment.ObjectMgr.GetAllObjects(nProjHandle))
                {
                    var meta = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjHandle, gdObj);
                    if (typeof(IVisualObject).IsAssignableFrom(meta.ObjectType))
                    {
                        _dictVisuName2Namespace[meta.Name] = stNamespace;
                    }
                }
            }
        }

        /// <summary>
        /// Returns -1 when no loaded project matches the library's id.
        /// </summary>
        private int GetProjectHandleByLibManItem(ILibManItem lmi)
        {
            Debug.Assert(lmi != null, "lmi != null");

            string stObjId = GetProjectIdFromLibManItem(lmi);
            IProject proj = GetProjectById(stObjId);

            if (proj == null)
            {
                return -1;
            }
            return proj.Handle;
        }

        /// <summary>
        /// Prefers a placeholder's effective resolution, then a managed library's display name, and
        /// falls back to the item's own name.
        /// </summary>
        private string GetProjectIdFromLibManItem(ILibManItem lmi)
        {
            Debug.Assert(lmi != null, "lmi != null");

            IPlaceholderLibManItem libPlaceholder = lmi as IPlaceholderLibManItem;
            IManagedLibManItem libManaged = lmi as IManagedLibManItem;
            if (libPlaceholder != null && libPlaceholder.EffectiveResolution != null)
            {
                return libPlaceholder.EffectiveResolution.DisplayName;
            }
            if (libManaged != null && libManaged.ManagedLibrary != null)
            {
                return libManaged.ManagedLibrary.DisplayName;
            }
            return lmi.Name;
        }

        /// <summary>
        /// Case-insensitive linear search that returns the first match, or null if nothing matches.
        /// </summary>
        private IProject GetProjectById(string stId)
        {
            foreach(IProject p in APEnvironment.Engine.Projects.Projects)
            {
                if(string.Compare(p.Id, stId, StringComparison.OrdinalIgnoreCase) == 0)
                    return p;
            }
            return null;
        }
    }
}
