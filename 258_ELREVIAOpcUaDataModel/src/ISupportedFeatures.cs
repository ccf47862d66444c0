using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaDataModel
{
    /// \defgroup ReleasedInterfaceISupportedFeatures ISupportedFeatures
    /// \ingroup ReleasedInterfaces
    /// \{

    [ReleasedInterfaceAttribute()]
    /// <summary>Describes the features that are supported by the workspace service.</summary>
    public interface ISupportedFeatures
    {
        /// <summary>Returns if the alarms and events is supported.</summary>
        bool AlarmsAndEvents { get; }
    }

    /// \}
}
