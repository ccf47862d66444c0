namespace PELTELOR.ElreVia.TextList.SyncDownload
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.LibManObject;

    /// <summary>
    /// This class is responsible for collecting the text lists for downloading.
    /// </summary>
    internal class TextListCollector
    {
        private readonly IMetaObjectStub _mosApp;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="mosApp">Application to create the instance.</param>
        internal TextListCollector(IMetaObjectStub mosApp)
        {
            _mosApp = mosApp;
        }

        /// <summary>
        /// Checks if an object is an instantiatable text list.
        /// </summary>
        /// <param name="mos">Meta object to check</param>
        /// <returns>True if object is an instantiatable text list.</returns>
        private bool IsInstantiatableTextList(IMetaObjectStub mos)
        {
            // A text list counts only when its property has DownloadForApplication set; a missing
            // property means it does not count.
            if (typeof(ITextListObject).IsAssignableFrom(mos.ObjectType))
            {
                var tli = mos.GetProperty(TextListDownloadBase.TextListObjectProperty) as ITextListObjectProperty4;

                if (tli != null)
                {
                    return tli.DownloadForApplication;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns all text lists in a project. The returned IMetaObjectStub can be a ITextListObject or a ITextListObjectContainer
        /// </summary>
        /// <param name="alMos">List of all text lists</param>
        internal void GetAllTextListsInProject(List<IMetaObjectStub> alMos)
        {
            // Get all textlist in the object toplevel - when textlist/textlistcontainer are moved from application
            var aObjectsToplevel = APEnvironment.ObjectMgr.GetAllObjects(_mosApp.ProjectHandle);
            // Get all textlist in the application - when directly in application
            var appObjectGuid = _mosApp.ObjectGuid;

            foreach (var objectGuid in aObjectsToplevel)
            {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_mosApp.ProjectHandle, objectGuid);
                // Objects at the top level, or placed directly under the application, are taken
                // whether they are instantiable text lists or containers.
                if (metaObjectStub.ParentObjectGuid == Guid.Empty || metaObjectStub.ParentObjectGuid == appObjectGuid)
                {
                    // textlist/textlistcontainer without parent
                    if (IsInstantiatableTextList(metaObjectStub) || typeof(ITextListObjectContainer).IsAssignableFrom(metaObjectStub.ObjectType))
                    {
                        alMos.Add(metaObjectStub);
                    }
                }
                else if (IsInstantiatableTextList(metaObjectStub))
                {
                    // Check if the text list is pasted in a application                   
                    Guid gdApp = ObjectUtilities.GetApplicationGuidOfObject(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
                    if (gdApp != Guid.Empty && gdApp == appObjectGuid)
                    {
                        alMos.Add(metaObjectStub);
                    }
                }
            }
        }

        private static string GetNamespaceFromNode(ILibManObject6 lmo, ILibManNode lib)
        {
            Debug.Assert(lmo != null, "lmo != null");
            Debug.Assert(lib != null, "");

            var list = new List<string>();
            // The walk goes from the node up to the root and is then reversed, so the result reads
            // from the outermost namespace inward. Node ns B under ns A gives "A.B".
            while (lib != null)
            {
                ILibManItem lmi = lmo.Find(lib.Id);
                Debug.Assert(lmi != null, "lmi != null");

                list.Add(lmi.Namespace);

                lib = lib.ParentNode;
            }

            list.Reverse();
            return String.Join(".", list.ToArray());
        }

        /// <summary>
        /// Collects all referenced libraries.
        /// </summary>
        /// <param name="libMan">LibMan document.</param>
        /// <param name="libmannode">Node.</param>
        /// <param name="htAllReferencedLibraries">Hashtable to store all referenced libraries.</param>
        private void CollectAllReferencedLibraries(ILibManObject6 libMan, ILibManNode libmannode, Dictionary<string, object> htAllReferencedLibraries)
        {
            // Nodes marked as recursion are skipped, so the library graph is walked without loops.
            if (libmannode.RecursionNode != null)
                return;

            if (libmannode.ManagedLibrary != null)
            {
                string stLibName = libmannode.ManagedLibrary.DisplayName;
                // Libraries are keyed by display name, and the first path found decides the
                // namespace. Later occurrences still recurse into their children.
                if (!htAllReferencedLibraries.ContainsKey(stLibName))
                {
                    string nameSpace = GetNamespaceFromNode(libMan, libmannode);
                    htAllReferencedLibraries.Add(stLibName, nameSpace);
                }

                foreach (ILibManNode childNode in libmannode.ChildNodes)
                {
                    CollectAllReferencedLibraries(libMan, childNode, htAllReferencedLibraries);
                }
            }
        }

        /// <summary>
        /// Collects all referenced libraries. This method returns a Hashtable in that all referenced 
        /// libraries are stored.
        /// </summary>
        /// <param name="allLibManObjsCandidates">List of all LibMan objects.</param>
        /// <param name="htAllReferencedLibraries">Hashtable to save referenced libraries.</param>
        /// <param name="gdAppl">Application guid.</param>
        private void CollectAllReferencedLibraries(List<IObject> allLibManObjsCandidates, Dictionary<string, object> htAllReferencedLibraries, Guid gdAppl)
        {
            foreach (var io in allLibManObjsCandidates)
            {
                //Only the reference of the application should be collected.
                if (gdAppl == io.MetaObject.ParentObjectGuid || Guid.Empty == io.MetaObject.ParentObjectGuid)
                {
                    var lmo = io as ILibManObject6;
                    if (lmo != null)
                    {
                        foreach (var node in this.GetLibraryHierarchy(lmo))
                        {
                            this.CollectAllReferencedLibraries(lmo, node, htAllReferencedLibraries);
                        }
                    }
                }
            }
        }

        private IEnumerable<ILibManNode> GetLibraryHierarchy(ILibManObject6 lmo)
        {
            Debug.Assert(lmo != null, "lmo != null");

            // The compact hierarchy is preferred where the newer interface is present.
            var lmo9 = lmo as ILibManObject9;
            if (lmo9 != null)
            {
                return lmo9.GetLibraryHierarchyCompact();
            }
            return lmo.GetLibraryHierarchy();
        }

        /// <summary>
        /// Retrieves all textlists of an application. The returned list will also contain textlist
        /// containers.
        /// </summary>
        /// <param name="associatedTextListNamespaces">A variable to save the namespaces of the referenced libraries of the collected text lists.</param>
        /// <returns>An enumeration of meta object stubs.</returns>
        internal IEnumerable<IMetaObjectStub> GetAllTextLists(Dictionary<IMetaObjectStub, string> associatedTextListNamespaces)
        {
            var lstTextListObjects = new List<IMetaObjectStub>();
            var allMosCandidates = new List<IMetaObjectStub>();
            var allLibManObjsCandidates = new List<IObject>();


            APEnvironment.ObjectMgr.ForEachMetaObject(
                _mosApp.ProjectHandle,
                mos =>
                {
                    if (typeof(ILibManObject6).IsAssignableFrom(mos.ObjectType))
                    {
                        var io = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
                        if (io != null)
                        {
                            allLibManObjsCandidates.Add(io.Object);
                        }
                    }
                    else if (IsInstantiatableTextList(mos) || typeof(ITextListObjectContainer).IsAssignableFrom(mos.ObjectType))
                    {
                        allMosCandidates.Add(mos);
                    }
                    // Returning false lets ForEachMetaObject continue through every object.
                    return false;
                });

            Dictionary<string, object> htAllReferencedLibraries = new Dictionary<string, object>();

            CollectAllReferencedLibraries(allLibManObjsCandidates, htAllReferencedLibraries, _mosApp.ObjectGuid);

            foreach (var mos in allMosCandidates)
            {
                //AppObject as ancestor is always allowed
                if (mos.ParentObjectGuid == _mosApp.ObjectGuid || mos.ParentObjectGuid == Guid.Empty)
                {
                    lstTextListObjects.Add(mos);
                }
                else
                {
                    //the textlist is assigned to a library
                    object publicNamespace;
                    // A text list inside a library is matched by its parent's name against library
                    // display names. If no referenced library matches, the text list is dropped.
                    if (htAllReferencedLibraries.TryGetValue(mos.ParentName, out publicNamespace))
                    {
                        // A stub is only added if it is not already present, so repeated stubs
                        // keep their first namespace.
                        if (!associatedTextListNamespaces.ContainsKey(mos))
                            associatedTextListNamespaces.Add(mos, publicNamespace as string);

                        lstTextListObjects.Add(mos);
                    }
                }

            }
            return lstTextListObjects;
        }
    }
}
