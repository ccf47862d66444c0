/*
 * A minimal meta object that carries an object and its guid for an ST snippet. Name, namespace,
 * parent and sub-objects are empty, the index is zero, and it always reports that it can be
 * modified. The project handle comes from the primary project. Getting, adding or removing a
 * single property throws NotSupportedException, and the property list is empty.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Breakpoints
{
    [TypeGuid("{91d29b80-9983-4547-8b2e-245fa498773c}")]
    [StorageVersion("3.5.8.0")]
    internal class STSnippetMetaObject : GenericObject2, IMetaObject, IGenericObject, IArchivable, ICloneable, IComparable
    {
        /// <summary>
        /// Object has no setter, so this constructor leaves it null and the guid empty; only the
        /// other constructor can supply them.
        /// </summary>
        public STSnippetMetaObject()
        {
            // Do nothing.
        }

        public STSnippetMetaObject(IObject obj, Guid objectGuid)
        {
            Object = obj;
            ObjectGuid = objectGuid;
        }

        public Guid ObjectGuid { get; set; }

        public int ProjectHandle => APEnvironment.Engine.Projects.PrimaryProject.Handle;

        public IObject Object { get; }

        public string Name => string.Empty;

        public Guid Namespace => Guid.Empty;

        public Guid[] SubObjectGuids => Array.Empty<Guid>();

        public bool OrderedSubObjects => true;

        public int Index => 0;

        public Guid ParentObjectGuid => Guid.Empty;

        public bool IsToModify => true;

        public IObjectProperty[] Properties => Array.Empty<IObjectProperty>();

        public IObjectProperty GetProperty(Guid propertyGuid)
        {
            throw new NotSupportedException();
        }

        public void AddProperty(IObjectProperty property)
        {
            throw new NotSupportedException();
        }

        public void RemoveProperty(Guid propertyGuid)
        {
            throw new NotSupportedException();
        }
    }
}
