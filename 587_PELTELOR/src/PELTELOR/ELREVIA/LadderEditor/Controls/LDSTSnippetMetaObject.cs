/*
 * Wraps an object and a caller-supplied GUID as meta-information for it, reporting fixed defaults
 * for name, namespace, parent, index and modify state, and the primary project's handle.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace PELTELOR.ELREVIA.LadderEditor.Controls
{
    [TypeGuid("{7D674B19-3876-4BB1-9AEE-DB1826A2E2DA}")]
    [StorageVersion("0.9.0.0")]
    internal class LDSTSnippetMetaObject : GenericObject2, IMetaObject
    {
        private readonly IObject _obj;
        private Guid _objectGuid;

        /// <summary>
        /// Leaves Object null and ObjectGuid at the default GUID; only the two-argument constructor
        /// sets them.
        /// </summary>
        public LDSTSnippetMetaObject()
        { }

        /// <summary>
        /// The GUID is stored as given and not checked against obj, so ObjectGuid reports whatever
        /// the caller passed.
        /// </summary>
        public LDSTSnippetMetaObject(IObject obj, Guid objectGuid)
        {
            this._obj = obj;
            this._objectGuid = objectGuid;
        }
        public Guid ObjectGuid { get { return _objectGuid; } }
        /// <summary>
        /// Read on each access, so the handle follows whichever project is primary at that moment,
        /// not at construction.
        /// </summary>
        public int ProjectHandle { get { return APEnvironment.Engine.Projects.PrimaryProject.Handle; } }
        public IObject Object { get { return _obj; } }
        public String Name { get { return String.Empty; } }
        public Guid Namespace { get { return Guid.Empty; } }
        /// <summary>
        /// Callers must not read this, OrderedSubObjects, Properties or the three property methods;
        /// each throws NotImplementedException.
        /// </summary>
        public Guid[] SubObjectGuids { get { throw new NotImplementedException("The method or operation is not implemented."); } }
        public bool OrderedSubObjects { get { throw new NotImplementedException("The method or operation is not implemented."); } }
        public int Index { get { return 0; } }
        public Guid ParentObjectGuid { get { return Guid.Empty; } }
        public bool IsToModify { get { return true; } }
        public IObjectProperty[] Properties { get { throw new NotImplementedException("The method or operation is not implemented."); } }
        public IObjectProperty GetProperty(Guid propertyGuid) { throw new NotImplementedException("The method or operation is not implemented."); }
        public void AddProperty(IObjectProperty property) { throw new NotImplementedException("The method or operation is not implemented."); }
        public void RemoveProperty(Guid propertyGuid) { throw new NotImplementedException("The method or operation is not implemented."); }
    }
}
