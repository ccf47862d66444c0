/*
 * Answers questions about every error list in the primary project. Each query walks all objects of
 * the project and checks each stub's type before loading the object for reading.
 * GetAllTextListLocations gathers each list's text reference ID, name and path, and GetLocation
 * builds that path by following parent guids. IsOnlyMyOwnTextRefId stops at the first other list
 * that uses the same ID.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
    internal partial class LanrovelErrorListHelper
    {
        /// <summary>
        /// Every error list of the primary project with its text reference ID and its place in the
        /// project tree, e.g. "Device/Application".
        /// </summary>
        public static List<TextErrrorListLocationEntry> GetAllTextListLocations()
        {
            var entries = new List<TextErrrorListLocationEntry>();
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
                // The type is checked on the stub first, so only error list objects are loaded.
                if (typeof(ILanrovelErrorListObject).IsAssignableFrom(stub.ObjectType)
                    && APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid).Object is ILanrovelErrorListObject errorList)
                {
                    entries.Add(new TextErrrorListLocationEntry(errorList.TextRefId, stub.Name, GetLocation(projectHandle, stub), false));
                }
            }
            return entries;
        }

        /// <summary>
        /// True when no other error list of the project uses the ID.
        /// </summary>
        public static bool IsOnlyMyOwnTextRefId(ILanrovelErrorListObject me, int textRefId)
        {
            // When the list has no meta object, myGuid is empty and no project object is skipped,
            // so any list that already holds the ID counts against it.
            Guid myGuid = me.MetaObject?.ObjectGuid ?? Guid.Empty;
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
            {
                if (guid != myGuid
                    && typeof(ILanrovelErrorListObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid).ObjectType)
                    && (APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid).Object as ILanrovelErrorListObject)?.TextRefId == textRefId)
                {
                    return false;
                }
            }
            return true;
        }

        private static string GetLocation(int projectHandle, IMetaObjectStub stub)
        {
            var names = new List<string>();
            // The loop stops at the root, whose parent guid is empty. Because each name goes in
            // front, the path reads from the top down and leaves out the list's own name. Example:
            // a list below Application, which sits below Device, gives "Device/Application".
            for (Guid parent = stub.ParentObjectGuid; parent != Guid.Empty; )
            {
                IMetaObjectStub parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, parent);
                names.Insert(0, parentStub.Name);
                parent = parentStub.ParentObjectGuid;
            }
            return string.Join("/", names);
        }
    }
}
