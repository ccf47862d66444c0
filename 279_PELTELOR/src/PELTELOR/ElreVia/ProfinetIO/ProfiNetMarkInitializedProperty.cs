/*
 * Persistent object property that carries a single integer ID. The serialization attribute stores
 * the ID under the key "ID", and duplication copies the field by reference, as declared on _ID.
 */
using PELTELOR.ElreVia.Core.Objects;
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO
{
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{657BB752-68E4-4ef6-A654-6D13F38A3C55}")]
    [PELTELOR.ElreVia.Core.Components.StorageVersionAttribute("3.3.2.0")]
    class ProfiNetMarkInitializedProperty : GenericObject2, IObjectProperty
    {
        /// <summary>
        /// Holds the same GUID as the TypeGuidAttribute on the class.
        /// </summary>
        public static readonly Guid TypeGuid = new Guid("{657BB752-68E4-4ef6-A654-6D13F38A3C55}");

        [PELTELOR.ElreVia.Core.Objects.DefaultSerializationAttribute("ID"), PELTELOR.ElreVia.Core.Components.StorageVersionAttribute("3.3.2.0")]
        [PELTELOR.ElreVia.Core.Objects.DefaultDuplicationAttribute(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.ByReference)]
        int _ID;

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
    }
}
