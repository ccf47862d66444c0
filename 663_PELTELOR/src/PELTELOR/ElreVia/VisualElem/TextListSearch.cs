using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Which text lists a text list search returns: the global text list, the plain text lists, the text lists
    /// that list an enumeration's values, and those of the other open projects (the libraries). Written from its
    /// callers (the text list input assistant of the element model and the XY chart's label ids).
    /// </summary>
    public class TextListSearchFilter
    {
        public TextListSearchFilter(bool bGlobalTextList, bool bTextLists, bool bEnumerationTextLists, bool bLibraries)
        {
            GlobalTextList = bGlobalTextList;
            TextLists = bTextLists;
            EnumerationTextLists = bEnumerationTextLists;
            Libraries = bLibraries;
        }

        public bool GlobalTextList { get; private set; }

        public bool TextLists { get; private set; }

        public bool EnumerationTextLists { get; private set; }

        public bool Libraries { get; private set; }

        /// <summary>Whether the filter takes an object of the type: the global text list is a text list of its own kind.</summary>
        internal bool Accepts(Type objectType)
        {
            if (typeof(IGlobalTextListObject).IsAssignableFrom(objectType))
            {
                return GlobalTextList;
            }
            if (typeof(ITextListEnumerationObject).IsAssignableFrom(objectType))
            {
                return EnumerationTextLists;
            }
            return TextLists && typeof(ITextListObject).IsAssignableFrom(objectType);
        }
    }

    /// <summary>Finds the text list objects a filter asks for, in the project and, if asked, in the other open projects.</summary>
    public static class TextLibSearcher
    {
        public static IEnumerable<IMetaObjectStub> GetAllTextLists(int nProjectHandle, Guid gdApplication, TextListSearchFilter filter)
        {
            List<IMetaObjectStub> textLists = new List<IMetaObjectStub>();
            AddTextLists(textLists, nProjectHandle, filter);
            if (filter.Libraries)
            {
                foreach (IProject project in APEnvironment.Engine.Projects.Projects)
                {
                    if (project.Handle != nProjectHandle)
                    {
                        AddTextLists(textLists, project.Handle, filter);
                    }
                }
            }
            return textLists;
        }

        private static void AddTextLists(List<IMetaObjectStub> textLists, int nProjectHandle, TextListSearchFilter filter)
        {
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (filter.Accepts(mos.ObjectType))
                {
                    textLists.Add(mos);
                }
            }
        }
    }

    /// <summary>
    /// The namespaces under which an application references its libraries: keyed by the library's name as the
    /// library manager lists it ("Name, Version (Company)", as a library project's id and a signature's library
    /// path give it; case is ignored), each with every namespace it is referenced under. Read from the library
    /// managers of the application and of the POU pool in the primary project.
    /// </summary>
    public static class NamespacesCache
    {
        public static Dictionary<string, IList<string>> GetNamespacesTable(Guid gdApplication)
        {
            Dictionary<string, IList<string>> table = new Dictionary<string, IList<string>>(StringComparer.OrdinalIgnoreCase);
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
            {
                return table;
            }
            int nProjectHandle = project.Handle;
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (!typeof(ILibManObject).IsAssignableFrom(mos.ObjectType)
                    || (mos.ParentObjectGuid != gdApplication && mos.ParentObjectGuid != Guid.Empty))
                {
                    continue;
                }
                ILibManObject libMan = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid).Object as ILibManObject;
                if (libMan == null)
                {
                    continue;
                }
                foreach (object item in libMan)
                {
                    ILibManItem libManItem = item as ILibManItem;
                    if (libManItem == null)
                    {
                        continue;
                    }
                    Add(table, libManItem.Name, libManItem.Namespace);
                    IPlaceholderLibManItem placeholder = libManItem as IPlaceholderLibManItem;
                    if (placeholder != null && placeholder.EffectiveResolution != null)
                    {
                        Add(table, placeholder.EffectiveResolution.DisplayName, libManItem.Namespace);
                    }
                }
            }
            return table;
        }

        private static void Add(Dictionary<string, IList<string>> table, string stLibrary, string stNamespace)
        {
            if (String.IsNullOrEmpty(stLibrary))
            {
                return;
            }
            IList<string> namespaces;
            if (!table.TryGetValue(stLibrary, out namespaces))
            {
                namespaces = new List<string>();
                table.Add(stLibrary, namespaces);
            }
            if (!namespaces.Contains(stNamespace ?? String.Empty))
            {
                namespaces.Add(stNamespace ?? String.Empty);
            }
        }
    }
}
