/*
 * Describes one base model: a reference to a stored UA model plus the IsInDevDesc flag, the
 * NameInDevDesc name and a CanBeUsed flag. Each is persisted under its own property name with
 * reference-copy duplication. The properties pass values straight to their fields.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.OpcUaMappingEditor.PlugIn.Contracts.Storage;

namespace PlcDesigner.OpcUaMappingEditor.PlugIn.Storage
{
    [TypeGuid("{6A6AD8AF-AB08-4DF2-8254-FDF1871A6E66}")]
    [StorageVersion("3.26.0.0")]
    public class UsedBaseModelStorageObject : GenericObject2, IUsedBaseModelStorageObject
    {
        /// <summary>
        /// Null until assigned; both flags start false and NameInDevDesc starts as an empty string.
        /// </summary>
        private IUaModelStorageObject uaModel;
        private bool isInDevDesc;

        private string nameInDevDesc = string.Empty;
        private bool canBeUsed;
        [DefaultSerialization("UaModel")]
        [StorageVersion("3.26.0.0")]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        public IUaModelStorageObject UaModel
        {
            get => uaModel;
            set => uaModel = value;
        }

        [DefaultSerialization("IsInDevDesc")]
        [StorageVersion("3.26.0.0")]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        public bool IsInDevDesc
        {
            get => isInDevDesc;
            set => isInDevDesc = value;
        }

        [DefaultSerialization("NameInDevDesc")]
        [StorageVersion("3.26.0.0")]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        public string NameInDevDesc
        {
            get => nameInDevDesc;
            // Stored without checks, so assigning null replaces the empty-string default.
            set => nameInDevDesc = value;
        }

        [DefaultSerialization("CanBeUsed")]
        [StorageVersion("3.26.0.0")]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        public bool CanBeUsed
        {
            // No code here ties CanBeUsed to the other values; it holds whatever a caller last
            // set.
            get => canBeUsed;
            set => canBeUsed = value;
        }
    }
}
