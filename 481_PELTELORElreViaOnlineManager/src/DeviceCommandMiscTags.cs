/*
 * Reset-origin configuration tags with the default int underlying type; 49 to 54 run in sequence,
 * while ResetOriginConfigDescriptions stands apart at 132.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum DeviceCommandMiscTags
    {
        ResetOriginConfiguration = 49,

        ResetOriginConfigOptions = 50,
        ResetOriginConfigResults = 51,
        ResetOriginConfigRights = 52,
        ResetOriginConfigDescriptions = 132,
        ResetOriginConfigNumDescriptions = 53,
        ResetOriginConfigDescription = 54,
    }
}
