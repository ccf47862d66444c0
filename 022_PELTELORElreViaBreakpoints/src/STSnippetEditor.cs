/*
 * Presents a standalone ST text snippet as an editor. The constructor wraps the given
 * implementation in a new action object, hands the implementation's text document the id
 * generator, and builds one meta object that both the read and the modify requests return.
 * STContent reads and writes the document text directly, while reloading, switching objects and
 * saving do nothing.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.STObject;

namespace PELTELOR.ElreVia.Breakpoints
{
    internal class STSnippetEditor : IEditor
    {
        private readonly ISTImplementationObject _stImplObject;

        private readonly STSnippetMetaObject _metaObject;

        private Guid _guidObject;

        public STSnippetEditor(Guid objectGuid, ISTImplementationObject implObj, IUniqueIdGenerator idGenerator)
        {
            _stImplObject = implObj ?? throw new ArgumentNullException(nameof(implObj));
            _guidObject = objectGuid;

            var actionObject = APEnvironment.CreateActionObject();
            actionObject.SetImplementation(_stImplObject);
            _stImplObject.TextDocument.SetUniqueIdGenerator(idGenerator);
            _metaObject = new STSnippetMetaObject(actionObject, _guidObject);
        }

        public string STContent
        {
            get => _stImplObject.TextDocument.Text;
            set => _stImplObject.TextDocument.Text = value;
        }

        public IMetaObject GetObjectToRead()
        {
            return _metaObject;
        }

        public void Reload()
        {
            // Nothing to do here.
        }

        public Guid ObjectGuid
        {
            get => _guidObject;
            // Setting the guid also updates the shared meta object, so the editor and the meta
            // object keep the same guid.
            internal set
            {
                _guidObject = value;
                _metaObject.ObjectGuid = _guidObject;
            }
        }

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // Nothing to do here.
        }

        /// <summary>
        /// The handle is read from the primary project on every access rather than stored.
        /// </summary>
        public int ProjectHandle => APEnvironment.Engine.Projects.PrimaryProject.Handle;

        public void Save(bool bCommit)
        {
            // Nothing to do here.
        }

        public IMetaObject GetObjectToModify()
        {
            return _metaObject;
        }
    }
}
