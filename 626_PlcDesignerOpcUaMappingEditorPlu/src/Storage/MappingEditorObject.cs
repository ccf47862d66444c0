using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.OpcUaMappingEditor.PlugIn.Contracts.Storage;

namespace PlcDesigner.OpcUaMappingEditor.PlugIn.Storage
{
    /// <summary>
    /// The mapping editor's object in the project tree, written from its callers in BackEnd: it
    /// holds the user model, the used base models and the zipped mapping, stored like the storage
    /// objects beside it.
    /// </summary>
    [TypeGuid("{5C2E3E0B-8B1D-4C61-9E55-1B7A6F3D2C41}")]
    [StorageVersion("3.26.0.0")]
    public class MappingEditorObject : GenericObject2, IMappingEditorObject
    {
        private IList<IUserModelStorageObject> userModels = new List<IUserModelStorageObject>();

        private IList<IUsedBaseModelStorageObject> usedBaseModels = new List<IUsedBaseModelStorageObject>();

        private byte[] zipXmlMappingModel;

        public IMetaObject MetaObject { get; set; }

        /// <summary>The object holds no IEC code: no namespace, no ids, no text to search.</summary>
        public Guid Namespace => Guid.Empty;

        public IUniqueIdGenerator UniqueIdGenerator => null;

        public void HandleRenamed()
        {
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => string.Empty;

        [DefaultSerialization("UserModels")]
        [StorageVersion("3.26.0.0")]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        public IList<IUserModelStorageObject> UserModels
        {
            get => userModels;
            set => userModels = value;
        }

        [DefaultSerialization("UsedBaseModels")]
        [StorageVersion("3.26.0.0")]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        public IList<IUsedBaseModelStorageObject> UsedBaseModels
        {
            get => usedBaseModels;
            set => usedBaseModels = value;
        }

        [DefaultSerialization("ZipXmlMappingModel")]
        [StorageVersion("3.26.0.0")]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        public byte[] ZipXmlMappingModel
        {
            get => zipXmlMappingModel;
            set => zipXmlMappingModel = value;
        }
    }
}
