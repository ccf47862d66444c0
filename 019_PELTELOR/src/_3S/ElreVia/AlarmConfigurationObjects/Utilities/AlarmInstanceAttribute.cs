/*
 * Enumerates four alarm creation settings: disable, default, disable inheritance and accept an
 * implicit name.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Utilities
{
    using PELTELOR.ElreVia.Core.Objects;

    #region enums

    internal enum AlarmInstanceAttribute
    {
        AlarmCreationDisable,
        AlarmCreationDefault,
        AlarmCreationInheritanceDisable,
        AlarmCreationAcceptImplicitName
    }

    #endregion // enums
}
