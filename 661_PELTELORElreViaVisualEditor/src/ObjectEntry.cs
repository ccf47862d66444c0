/*
 * Identifies an object by project handle and object GUID, optionally carrying the parent
 * application GUID, and serves as a value-like key whose equality and hashing use only the first
 * two.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class ObjectEntry
    {
        private readonly int _projectHandle;
        private Guid _gdObject;
        /// <summary>
        /// Set only by the meta-object constructor; with the handle-and-GUID constructor it stays
        /// Guid.Empty.
        /// </summary>
        private Guid _gdApplication;
        private const int InvalidHandle = -1;

        public ObjectEntry(int nHandle, Guid gdObject)
        {
            _projectHandle = nHandle;
            _gdObject = gdObject;
        }

        internal ObjectEntry(IMetaObject mo)
        {
            Debug.Assert(mo != null, "mo != null");
            _projectHandle = mo.ProjectHandle;
            _gdObject = mo.ObjectGuid;
            _gdApplication = mo.ParentObjectGuid;
        }

        public int ProjectHandle
        {
            get { return _projectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _gdObject; }
        }

        public Guid AppGuid
        {
            get { return _gdApplication; }
        }

        public override bool Equals(Object obj)
        {
            // Check for null and compare run-time types.
            if (!(obj is ObjectEntry))
            {
                return false;
            }

            ObjectEntry objEntry = (ObjectEntry)obj;
            // AppGuid is ignored, so entries differing only in application compare equal;
            // GetHashCode combines the same two fields to stay consistent with this.
            return (_projectHandle == objEntry._projectHandle) && (_gdObject == objEntry._gdObject);
        }

        public override int GetHashCode()
        {
            return _projectHandle.GetHashCode() ^ _gdObject.GetHashCode();
        }

        public static ObjectEntry InvalidEntry
        {
            get { return (new ObjectEntry(InvalidHandle, new Guid())); }
        }

        /// <summary>
        /// True only when the handle is negative and the GUID is empty at the same time, which
        /// InvalidEntry satisfies with -1 and Guid.Empty.
        /// </summary>
        public bool Invalid
        {
            get { return (_projectHandle < 0) && (_gdObject == Guid.Empty); }
        }
    }
}
