/*
 * Fixed-value IMetaObject used by the theme preview: it returns a constant name and the primary
 * project's handle, or -1 when there is none. Otherwise it returns empty guids, zero, false or
 * null, and every mutating or serialization method does nothing.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.IECTextEditor
{
    class ThemePreviewMetaObject : IMetaObject
    {
        public int Index
        {
            get { return 0; }
        }

        public bool IsToModify
        {
            get { return false; }
        }

        public string Name
        {
            get { return "Preview Meta Object"; }
        }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public IObject Object
        {
            get { return null; }
        }

        /// <summary>
        /// Returns a new Guid on every read, so two reads of the same instance never match, and
        /// code that caches or compares by ObjectGuid will not find this object again.
        /// </summary>
        public Guid ObjectGuid
        {
            get { return Guid.NewGuid(); }
        }

        public bool OrderedSubObjects
        {
            get { return false; }
        }

        public Guid ParentObjectGuid
        {
            get { return Guid.Empty; }
        }

        public int ProjectHandle
        {
            get
            {
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    return APEnvironment.Engine.Projects.PrimaryProject.Handle;
                }
                return -1;
            }
        }

        /// <summary>
        /// Returns null rather than an empty array, as SerializableValueNames and SubObjectGuids
        /// also do, so callers that enumerate these must check for null first.
        /// </summary>
        public IObjectProperty[] Properties
        {
            get { return null; }
        }

        public string[] SerializableValueNames
        {
            get { return null; }
        }

        public Guid[] SubObjectGuids
        {
            get { return null; }
        }

        public void AddProperty(IObjectProperty property)
        {
        }

        public void AfterDeserialize()
        {
        }

        public void BeforeSerialize()
        {
        }

        /// <summary>
        /// Yields null, not a copy.
        /// </summary>
        public object Clone()
        {
            return null;
        }

        /// <summary>
        /// Always 0, so this object compares equal to any argument, including null.
        /// </summary>
        public int CompareTo(object obj)
        {
            return 0;
        }

        public IObjectProperty GetProperty(Guid propertyGuid)
        {
            return null;
        }

        public object GetSerializableValue(string stValueName)
        {
            return null;
        }

        public void RemoveProperty(Guid propertyGuid)
        {
        }
        public void SetSerializableValue(string stValueName, object value)
        {
        }
    }
}
