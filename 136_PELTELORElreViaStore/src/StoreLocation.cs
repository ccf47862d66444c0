/*
 * Defines two store location values, tagged with type and storage attributes.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Store
{
    [TypeGuid("{2DF8D6BC-1415-46EA-B8B0-64160F53FA0C}"), StorageVersion("3.5.17.0")]
    internal enum StoreLocation
    {
        /// <summary>
        /// Value zero, so the default for an unset StoreLocation.
        /// </summary>
        International,
        NorthAmerica
    }
}
