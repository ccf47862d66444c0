/*
 * Gathers object manager and engine operations used by the repository. Text list import and export
 * delegate to ObjHelper, and text list objects are created or looked up by name inside a project.
 * A primary project is created in the temp folder when none exists. Objects can be found by type,
 * and archivable objects are deep-copied by saving and reloading them.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    static class ObjectHelper
    {
        public readonly static Guid GeneralImportExportTextListCommand = new Guid("{D75434A7-7D1A-4add-8F10-7CFF82D18CF6}");
        public static void ImportTextList(string stTextListFile, int iProjectHandle, Guid textListObjectGuid)
        {
            ObjHelper.ImportTextList(stTextListFile, iProjectHandle, textListObjectGuid);
        }

        public static void ExportTextList(string stTextListFile, int iProjectHandle, Guid textListObjectGuid)
        {
            ObjHelper.ExportTextList(stTextListFile, iProjectHandle, textListObjectGuid);
        }

        /// <summary>
        /// Adds a new text list object under an empty parent Guid with a freshly generated object
        /// Guid; the returned Guid is whatever AddObject yields.
        /// </summary>
        public static Guid CreateTextListObject(int nProj, Guid gdApp, Guid gdFolder, string stName)
        {
            var textListObj = APEnvironment.CreateTextListObject();
            return ((IObjectManager)APEnvironment.ObjectMgr).AddObject(nProj, Guid.Empty, Guid.NewGuid(), textListObj, stName, -1);
        }

        /// <summary>
        /// Returns the primary project, creating one named "unnamed" in the system temp path with
        /// the Primary attribute when none is open.
        /// </summary>
        public static IProject CreateProjectIfNecessary()
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if(null == project)
            {
                project = APEnvironment.Engine.Projects.CreateProject(System.IO.Path.GetTempPath(), "unnamed", new Guid[] { ProjectAttributes.Primary });
            }

            return project;
        }

        public static IArchiveReader CreateXmlArchiveReader()
        {
            return APEnvironment.CreateXmlArchiveReader();
        }

        public static Guid GetTextListGuid(IProject project, string stTextListName, bool createNew)
        {
            var allGuids = APEnvironment.ObjectMgr.GetAllObjects(project.Handle);
            // search text list with name provided
            var foundGuid = Guid.Empty;
            // Every object is scanned without breaking, so when several text lists share the name,
            // the last one enumerated is the one found.
            foreach(Guid guid in allGuids)
            {
                var metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, guid);
                if(metaObjectStub.Name == stTextListName && (typeof(ITextListObject).IsAssignableFrom(metaObjectStub.ObjectType)))
                {
                    foundGuid = guid;
                }
            }

            // With createNew set, a match is removed and replaced, so the caller gets a fresh
            // empty list; without it, a list is created only when none matched.
            if(createNew && foundGuid != Guid.Empty)
            {
                APEnvironment.ObjectMgr.RemoveObject(project.Handle, foundGuid);
                foundGuid = Guid.Empty;
            }

            if(Guid.Empty == foundGuid)
            {
                foundGuid = ObjectHelper.CreateTextListObject(project.Handle, Guid.Empty, Guid.Empty, stTextListName);
            }

            return foundGuid;
        }

        /// <summary>
        /// Returns the first object whose type is assignable to T, in object manager order, or
        /// Guid.Empty when nothing matches.
        /// </summary>
        public static Guid FindObject<T>(int projHandle, T objectTypeToFind, string stOptSearchName = "")
        {
            var allGuids = APEnvironment.ObjectMgr.GetAllObjects(projHandle);
            foreach(Guid guid in allGuids)
            {
                var metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projHandle, guid);
                if(typeof(T).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    // in case search name is provided and not empty, additionally check object name
                    if(!String.IsNullOrWhiteSpace(stOptSearchName) && metaObjectStub.Name != stOptSearchName)
                    {
                        continue;
                    }

                    return guid;
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Deep copy through serialization: the object is saved into a memory stream and loaded
        /// back as a new instance.
        /// </summary>
        internal static IArchivable Clone(IArchivable src)
        {
            var ms = new ChunkedMemoryStream();
            LoadSaveHelper.SaveObject(src, ms);
            // Rewinds to the start so loading reads the bytes just written instead of hitting the
            // end of the stream.
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            return LoadSaveHelper.LoadObject(ms);
        }
    }
}
