/*
 * Identifies an object by a project handle plus an object GUID, and turns that pair into display
 * names through the object manager. Equality and hashing use only the handle and the GUID, so the
 * library path plays no part in matching. Ids built with a library path can re-resolve their
 * handle before name lookups, so ToString and GetQualifiedName may reassign ProjectHandle.
 */
using System;

namespace PELTELOR.ElreVia.Breakpoints
{
    class ObjectId : IEquatable<ObjectId>
    {
        public static ObjectId<PELTELOR.ElreVia.ApplicationObject.IApplicationObject> ActiveApplication
        {
            get { return InPrimaryProject<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>(Common.ActiveApplicationGuid); }
        }

        /// <summary>
        /// Uses handle -1 when there is no primary project, so the id is still built but names no
        /// loaded project.
        /// </summary>
        public static ObjectId InPrimaryProject(Guid objectGuid)
        {
            return new ObjectId(APEnvironment.Engine.Projects.PrimaryProject?.Handle ?? -1, objectGuid);
        }

        public static ObjectId<T> InPrimaryProject<T>(Guid objectGuid)
        {
            return new ObjectId<T>(APEnvironment.Engine.Projects.PrimaryProject?.Handle ?? -1, objectGuid);
        }

		public ObjectId<T> As<T>()
        {
            // Returns this instance when it already has the requested typed form, so no second
            // object is created.
            if (this is ObjectId<T> typedthis)
            {
                return typedthis;
            }

            return new ObjectId<T>(this);
        }
        
        public ObjectId(int nProjectHandle, Guid objectGuid)
        {
            this.ProjectHandle = nProjectHandle;
            this.ObjectGuid = objectGuid;
        }

        internal ObjectId(int nProjectHandle, Guid objectGuid, string stLibraryPath)
           : this(nProjectHandle, objectGuid)
        {
            this._stLibraryPath = stLibraryPath;
        }

        public int ProjectHandle { get; private set; }
        public Guid ObjectGuid { get; }

        private readonly string _stLibraryPath;

        public string LibraryPath
        {
            get { return this._stLibraryPath; }
        }

        public override int GetHashCode()
        {
            // XOR of the two field hashes, using the same two fields that Equals compares.
            return this.ObjectGuid.GetHashCode() ^ this.ProjectHandle.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as ObjectId);
        }

        public bool Equals(ObjectId other)
        {
            // Reference check first; a null other falls through to the null test below.
            if (this == other)
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }

            return (other.ProjectHandle == this.ProjectHandle)
                && (other.ObjectGuid == this.ObjectGuid);
        }

        public override string ToString()
        {
            this.EnsureValidProjectHandle();
            return APEnvironment.ObjectMgr.GetFullName(this.ProjectHandle, this.ObjectGuid);
        }

        public string GetQualifiedName()
        {
            this.EnsureValidProjectHandle();
            if (!APEnvironment.ObjectMgr.ExistsObject(this.ProjectHandle, this.ObjectGuid))
            {
                return String.Empty;
            }
            var metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(this.ProjectHandle, this.ObjectGuid);
            if (metaObject == null)
            {
                return String.Empty;
            }

            var result = metaObject.Name;

            // Walks up the parent chain until an object whose parent GUID is empty, prefixing only
            // application and device ancestors; for example, Foo under folder F under application
            // App under device Dev gives Dev.App.Foo.
            while (metaObject.ParentObjectGuid != Guid.Empty)
            {
                metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(this.ProjectHandle, metaObject.ParentObjectGuid);
                if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(metaObject.ObjectType)
                    || typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(metaObject.ObjectType))
                {
                    result = result.Insert(0, metaObject.Name + ".");
                }
            }

            return result;
        }

        private void EnsureValidProjectHandle()
        {
            // Ids without a library path keep their handle as given. Otherwise, if the handle no
            // longer names an existing project, the project found by library path supplies a new
            // handle; if none is found, the old one stays.
            if (string.IsNullOrEmpty(this._stLibraryPath))
            {
                return;
            }
            if (!APEnvironment.ObjectMgr.ExistsProject(this.ProjectHandle))
            {
                var project = Common.GetProjectByLibraryId(this._stLibraryPath);
                if (project != null)
                {
                    this.ProjectHandle = project.Handle;
                }
            }
        }

    }
}
