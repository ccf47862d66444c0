/*
 * Walks the library hierarchies of a libman object and of a pool libman object, and collects every
 * referenced library that has parameter lists. Each library's project is loaded, and its language
 * model completed, before its GVL signatures are read. Both walks share one dictionary keyed by
 * display name and one set of item names, so a library met a second time is skipped. The result
 * keeps only libraries with at least one parameter list, sorted by display name.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManEditor.LibraryRepository;
using PELTELOR.ElreVia.LibManEditor.LibManCtrl;
using PELTELOR.ElreVia.LibManObject;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
    class LibraryParameterCollectorService
    {
        private readonly IProgressCallback _progressCallback;
        private readonly ILibManObject9 _libManObject;
        private readonly ILibManObject9 _libManObjectPool;

        internal LibraryParameterCollectorService(IProgressCallback progressCallback, ILibManObject9 libManObject, ILibManObject9 libManObjectPool)
        {
            _progressCallback = progressCallback;
            _libManObject = libManObject;
            _libManObjectPool = libManObjectPool;
        }

        /// <summary>
        /// Picks the context name in this order: the managed library's display name, then the
        /// placeholder's effective resolution, then the item name. It returns null only when the
        /// item is null.
        /// </summary>
        private static IPreCompileContext GetPreCompileContext(ILibManItem lmi)
        {
            if(lmi is IManagedLibManItem mlmi && mlmi.ManagedLibrary != null)
            {
                return Common.GetLibraryContext(mlmi.ManagedLibrary.DisplayName);
            }
            else if(lmi is IPlaceholderLibManItem plmi && plmi.EffectiveResolution != null)
            {
                return Common.GetLibraryContext(plmi.EffectiveResolution.DisplayName);
            }
            else if(lmi != null)
            {
                return Common.GetLibraryContext(lmi.Name);
            }

            return null;
        }

        private void CollectAllLibrariesOfHierarchy(Dictionary<string, LibraryWithParameterList> htLibraries, HashSet<string> hsLibmanItemNames, ILibManNode node, ILibManObject9 libManObject)
        {
            // A node without an IManagedLibrary4 is not recorded, but its children are still
            // visited.
            if (node.ManagedLibrary is IManagedLibrary4 managedLibrary)
            {
                string stDisplayName = managedLibrary.DisplayName;
                if (!htLibraries.ContainsKey(stDisplayName))
                {
                    ILibManItem lmi = libManObject.Find(node.Id);
                    lmi?.Load();

                    // This return also skips the node's children. The same holds for the
                    // duplicate-name return below.
                    if (null == lmi?.FileReference)
                    {
                        return;
                    }

                    if (hsLibmanItemNames.Contains(lmi.Name))
                    {
                        //There is one example where one libman imports twice a library from the same customer repository library
                        //but uses different placeholder settings. But in this case we want the list to display only one list.
                        return;
                    }

                    hsLibmanItemNames.Add(lmi.Name);


                    // Loading order matters here: get the project handle, finish loading the
                    // project, then complete the language model. Only after that are the context's
                    // signatures read.
                    int nNewProjectHandle = APEnvironment.LibraryLoader.GetProjectHandle(lmi.FileReference.GetAbsolutePath(false));
                    APEnvironment.ObjectMgr.FinishLoadProject(nNewProjectHandle);
                    APEnvironment.LanguageModelManagerConsolidated.DelayedLoader.CompleteLanguageModel(null);

                    IPreCompileContext precom = GetPreCompileContext(lmi);
                    // Keeps GVL signatures of type ParameterList whose object guid passes
                    // TestParameterList, then maps each guid back to its signature. The query is
                    // deferred and runs when it is enumerated.
                    IEnumerable<ISignature> gvlList = from sign in precom.GVLSignatures
                                      where (Operator.ParameterList == sign.POUType)
                                      select sign.ObjectGuid into objectGuid
                                      where ParameterViewFactory.TestParameterList(lmi, nNewProjectHandle, objectGuid)
                                      select precom.GetSignature(objectGuid);

                    // The flag is true when the libman object's parent guid is Guid.Empty.
                    var newLib = new LibraryWithParameterList(lmi, managedLibrary, Guid.Empty == libManObject.MetaObject.ParentObjectGuid);

                    htLibraries[stDisplayName] = newLib;
                    newLib.AddParameterLists(gvlList);
                }
            }

            foreach (ILibManNode child in node.ChildNodes)
            {
                CollectAllLibrariesOfHierarchy(htLibraries, hsLibmanItemNames, child, libManObject);
            }
        }

        private void CollectLibraries(ILibManObject9 libManObject, Dictionary<string, LibraryWithParameterList> htLibraries, HashSet<string> hsLibmanItemNames)
        {
            // A null object, such as an absent pool, adds nothing.
            if(libManObject == null)
            {
                return;
            }

            ILibManNode[] nodes = libManObject.GetLibraryHierarchyCompact().ToArray();
            _progressCallback.NextTask(string.Empty, 0, string.Empty);
            foreach (ILibManNode node in nodes)
            {
                CollectAllLibrariesOfHierarchy(htLibraries, hsLibmanItemNames, node, libManObject);
            }
        }

        internal IEnumerable<LibraryWithParameterList> CollectLibrariesWithParameterLists()
        {
            Dictionary<string, LibraryWithParameterList> htLibraries = new Dictionary<string, LibraryWithParameterList>();
            HashSet<string> hsLibmanItemNames = new HashSet<string>();

            // The main object is walked before the pool, so its entry wins when both hold the same
            // display name or item name.
            CollectLibraries(_libManObject, htLibraries, hsLibmanItemNames);
            CollectLibraries(_libManObjectPool, htLibraries, hsLibmanItemNames);
            // Libraries whose ParameterLists are empty are dropped here.
            return htLibraries.Values.Where(lwpl => lwpl.ParameterLists.Any()).OrderBy(lwpl => lwpl.DisplayName);
        }
    }
}
