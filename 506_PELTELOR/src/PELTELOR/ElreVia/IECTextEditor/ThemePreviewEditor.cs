/*
 * Minimal IEditor that serves a ThemePreviewMetaObject for both reading and modifying; Reload,
 * Save and SetObject do nothing, so no project data is read or written through it.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.IECTextEditor
{
    class ThemePreviewEditor : IEditor
    {
        /// <summary>
        /// Generated once per editor, so ObjectGuid stays stable for this instance, unlike the guid
        /// of the meta object it returns.
        /// </summary>
        private Guid _objectGuid = Guid.NewGuid();

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        public int ProjectHandle
        {
            get
            {
                // Falls back to -1 when no primary project is open.
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                    return APEnvironment.Engine.Projects.PrimaryProject.Handle;
                return -1;
            }
        }

        public IMetaObject GetObjectToModify()
        {
            return GetObjectToRead();
        }

        public IMetaObject GetObjectToRead()
        {
            return new ThemePreviewMetaObject();
        }

        public void Reload()
        {
        }

        public void Save(bool bCommit)
        {
        }

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
        }
    }
}
