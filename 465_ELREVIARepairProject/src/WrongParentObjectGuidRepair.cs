/*
 * Detect sorts the cached stubs into folders, folders whose parent GUID is not empty, and
 * non-folder objects whose parent is a folder. Fix moves each such folder to the root, then for
 * each such object climbs the folder chain to the first non-folder ancestor or the root and makes
 * that the new parent. Fix only reads the lists Detect fills, so Detect must run first. Folders
 * are fixed before objects, and because each change replaces the stub in the shared dictionary,
 * the later climb reads their new parent GUIDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.RepairProject
{
    // This class can be used to detect and fix wrong object parent GUIDs.
    internal class WrongParentObjectGuidRepair
    {
        private readonly IObjectManager _objectManager;
        /// <summary>
        /// The same dictionary instance RunRepairs filled; ModifyMetaObject writes refreshed stubs
        /// back into it.
        /// </summary>
        private readonly Dictionary<Guid, IMetaObjectStub> _metaObjectStubs;

        /// <summary>
        /// Every stub whose object type implements IFolderObject, built in Detect's first pass so
        /// the second pass can test parents against it.
        /// </summary>
        private readonly Dictionary<Guid, IMetaObjectStub> _allFolders = new Dictionary<Guid, IMetaObjectStub>();
        private readonly List<IMetaObjectStub> _defectFolders = new List<IMetaObjectStub>();
        /// <summary>
        /// Non-folder objects whose parent GUID names a folder; Fix hands each to TryFixObject.
        /// </summary>
        private readonly List<IMetaObjectStub> _defectObjects = new List<IMetaObjectStub>();
        /// <summary>
        /// Defect folders followed by the defect objects TryFixObject managed to fix; used only for
        /// the report at the end of Fix.
        /// </summary>
        private readonly List<IMetaObjectStub> _repairedObjects = new List<IMetaObjectStub>();

        /// <summary>
        /// Found once, from the first object modified, and reused for every later object.
        /// </summary>
        private PropertyInfo _propertyInfo;

        //--------------------------------------------------------------------------------------------------------------
        public WrongParentObjectGuidRepair(IObjectManager8 objectManager,
            Dictionary<Guid, IMetaObjectStub> metaObjectStubs)
        {
            _objectManager = objectManager;
            _metaObjectStubs = metaObjectStubs;
        }

        //--------------------------------------------------------------------------------------------------------------
        public bool Detect()
        {
            // _allFolders is never cleared, so a second call on the same instance throws from
            // Dictionary.Add at the first folder.
            foreach (KeyValuePair<Guid, IMetaObjectStub> keyValuePair in _metaObjectStubs)
            {
                if (IsFolderObject(keyValuePair.Value))
                {
                    _allFolders.Add(keyValuePair.Key, keyValuePair.Value);
                }
            }

            // Example: folder F with parent G goes to _defectFolders; object O with parent F goes
            // to _defectObjects; an object whose parent is a non-folder or Guid.Empty is left
            // alone.
            foreach (KeyValuePair<Guid, IMetaObjectStub> keyValuePair in _metaObjectStubs)
            {
                if (_allFolders.ContainsKey(keyValuePair.Key))
                {
                    if (keyValuePair.Value.ParentObjectGuid != Guid.Empty)
                    {
                        _defectFolders.Add(keyValuePair.Value);
                    }
                }
                else if (keyValuePair.Value.ParentObjectGuid != Guid.Empty
                         && _allFolders.ContainsKey(keyValuePair.Value.ParentObjectGuid))
                {
                    _defectObjects.Add(keyValuePair.Value);
                }
            }

            return _defectFolders.Count > 0 || _defectObjects.Count > 0;
        }

        //--------------------------------------------------------------------------------------------------------------
        public void Fix()
        {
            // Fix defects folders. Move to root folder.
            foreach (IMetaObjectStub metaObjectStubFolder in _defectFolders)
            {
                // Guid.Empty is the root, the only parent value Detect accepts for a folder.
                ModifyMetaObject(metaObjectStubFolder,
                    mo => { ModifyParentObjectGuid(mo, Guid.Empty); });
                _repairedObjects.Add(metaObjectStubFolder);
            }

            // Search the parent in the parent structure.
            foreach (IMetaObjectStub metaObjectStubDefectObject in _defectObjects)
            {
                if (TryFixObject(metaObjectStubDefectObject))
                {
                    _repairedObjects.Add(metaObjectStubDefectObject);
                }
            }

            // The stubs reported here were captured before the change; only their project handle
            // and GUID are read.
            foreach (IMetaObjectStub repairedObject in _repairedObjects)
            {
                string dottedFullName =
                    _objectManager.GetDottedFullName(repairedObject.ProjectHandle, repairedObject.ObjectGuid);
                Console.Out.WriteLine("Object repaired: " + dottedFullName);
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        private static bool IsFolderObject(IMetaObjectStub mos)
        {
            return typeof(IFolderObject).IsAssignableFrom(mos.ObjectType);
        }

        //--------------------------------------------------------------------------------------------------------------
        private bool TryFixObject(IMetaObjectStub mos)
        {
            // The parent stub is present, because Detect lists only objects whose parent GUID is a
            // key of _allFolders.
            _metaObjectStubs.TryGetValue(mos.ParentObjectGuid, out IMetaObjectStub parentMetaObjectStub);
            Guid? parentObjectGuid = GetParentObjectGuid(parentMetaObjectStub);

            // A missing stub aborts, a non-folder ends the climb and becomes the new parent, and
            // Guid.Empty ends it at the root. Example: O's parent is folder F1, F1's single
            // structured-view parent is folder F2, and F2's is item X; the loop stops at X and O's
            // parent becomes X.
            while (parentObjectGuid.HasValue && parentObjectGuid.Value != Guid.Empty)
            {
                if (!_metaObjectStubs.TryGetValue(parentObjectGuid.Value, out IMetaObjectStub metaObjectStub))
                {
                    return false;
                }

                if (!IsFolderObject(metaObjectStub))
                {
                    break;
                }

                parentObjectGuid = GetParentObjectGuid(metaObjectStub);
            }

            // Null means an ancestor had no single structured view, so no parent can be chosen and
            // the object is left unchanged.
            if (!parentObjectGuid.HasValue)
            {
                return false;
            }

            ModifyMetaObject(mos,
                mo => { ModifyParentObjectGuid(mo, parentObjectGuid.Value); });

            return true;
        }

        //--------------------------------------------------------------------------------------------------------------
        private void ModifyMetaObject(IMetaObjectStub mos, Action<IMetaObject> modify)
        {
            // The modified object is written back with SetObject, and the refreshed stub replaces
            // the cached one so later lookups in this run see the new parent.
            IMetaObject mo = _objectManager.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
            modify(mo);
            _objectManager.SetObject(mo, true, null);

            IMetaObjectStub newMos = _objectManager.GetMetaObjectStub(mos.ProjectHandle, mos.ObjectGuid);
            _metaObjectStubs[mos.ObjectGuid] = newMos;
        }

        //--------------------------------------------------------------------------------------------------------------
        private void ModifyParentObjectGuid(IMetaObject mo, Guid parentObjectGuid)
        {
            if (_propertyInfo == null)
            {
                PrepareReflection(mo);
            }

            _propertyInfo?.SetValue(mo, parentObjectGuid);
        }

        //--------------------------------------------------------------------------------------------------------------
        private void PrepareReflection(IMetaObject mo)
        {
            // Walks from the runtime type up through its base types and keeps the first public
            // instance property named ParentObjectGuid; when none is found, the repair stops with
            // an exception.
            for (Type t = mo.GetType(); t != null; t = t.BaseType)
            {
                _propertyInfo = t.GetProperty(nameof(IMetaObject.ParentObjectGuid), BindingFlags.Instance | BindingFlags.Public);
                if (_propertyInfo != null)
                {
                    break;
                }
            }

            if (_propertyInfo == null)
            {
                throw new InvalidOperationException("Preparing reflection failed.");
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        private static Guid? GetParentObjectGuid(IMetaObjectStub mos)
        {
            // Objects carrying an ISVFoldersProperty take their parent from the structured view;
            // all others use the stub's ParentObjectGuid.
            IObjectProperty property = mos.Properties.FirstOrDefault(p => p is ISVFoldersProperty);
            if (property == null)
            {
                return mos.ParentObjectGuid;
            }

            ISVFoldersProperty folderProperty = (ISVFoldersProperty)property;
            // A null array or any count other than one gives null, which TryFixObject treats as
            // unfixable.
            if (folderProperty.StructuredViews == null || folderProperty.StructuredViews.Length != 1)
            {
                return null;
            }

            return folderProperty.GetParentObject(folderProperty.StructuredViews[0]);
        }
    }
}
