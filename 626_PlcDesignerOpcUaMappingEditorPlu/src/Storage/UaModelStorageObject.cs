/*
 * Holds one information model for storage: its file name, model URI, version, the URIs of models
 * it requires, and the model XML as zipped bytes with a CRC value. Each value lives in a plain
 * field. The DefaultSerialization attribute gives each stored key, placed on the property for most
 * values and directly on the field for the CRC. The properties only read and write those fields,
 * with no checks.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.OpcUaMappingEditor.PlugIn.Contracts.Storage;

namespace PlcDesigner.OpcUaMappingEditor.PlugIn.Storage
{
    [TypeGuid("{CA21DE3D-70D6-4F77-BA4A-9DEB3BFC21F1}")]
    [StorageVersion("3.26.0.0")]
    public class UaModelStorageObject : GenericObject2, IUaModelStorageObject
    {
        #region Fields

        /// <summary>
        /// Backing field for ZipXmlInformationModel; it is null until assigned, unlike the string
        /// and array fields, which start empty.
        /// </summary>
        protected byte[] zipXmlInformationModel;

        [DefaultSerialization("CrcXmlInformationModel")]
        [StorageVersion("3.26.0.0")]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        protected uint crcXmlInformationModel;

        #endregion

        private string fileName = string.Empty;

        private string modelUri = string.Empty;

        private string version = string.Empty;

        /// <summary>
        /// Starts as an empty array so readers can enumerate it without a null check, until a
        /// setter assigns null.
        /// </summary>
        private string[] requiredModelUris = System.Array.Empty<string>();
        #region Properties

        [DefaultSerialization("FileName")]
        [StorageVersion("3.26.0.0")]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        public string FileName
        {
            get => fileName;
            set => fileName = value;
        }

        [DefaultSerialization("ModelUri")]
        [StorageVersion("3.26.0.0")]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        public string ModelUri
        {
            get => modelUri;
            set => modelUri = value;
        }

        [DefaultSerialization("Version")]
        [StorageVersion("3.26.0.0")]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        public string Version
        {
            get => version;
            set => version = value;
        }

        [DefaultSerialization("RequiredModelUris")]
        [StorageVersion("3.26.0.0")]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        public string[] RequiredModelUris
        {
            get => requiredModelUris;
            set => requiredModelUris = value;
        }

        [DefaultSerialization("ZipXmlInformationModel")]
        [StorageVersion("3.26.0.0")]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        public byte[] ZipXmlInformationModel
        {
            get => this.zipXmlInformationModel;
            set => this.zipXmlInformationModel = value;
            #endregion
        }
    }
}
