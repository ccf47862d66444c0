/*
 * Holds the single stored UA model of a user model, persisted under the key UaModel with
 * reference-copy duplication; the property reads and writes the field directly.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.OpcUaMappingEditor.PlugIn.Contracts.Storage;

namespace PlcDesigner.OpcUaMappingEditor.PlugIn.Storage
{
    [TypeGuid("{63094806-90AC-4A5A-B8F8-E14D0E8DA05D}")]
    [StorageVersion("3.26.0.0")]
    public class UserModelStorageObject : GenericObject2, IUserModelStorageObject
    {
        #region Fields

        /// <summary>
        /// Null until a caller sets UaModel.
        /// </summary>
        private IUaModelStorageObject uaModel;

        #endregion

        #region Properties

        [DefaultSerialization("UaModel")]
        [StorageVersion("3.26.0.0")]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        public IUaModelStorageObject UaModel
        {
            get => uaModel;
            set => uaModel = value;
        }
        #endregion
    }
}
