namespace Lanrovel.Gui.DiagnosisControl
{
    /// <summary>The buttons of the diagnosis page's tool bar.</summary>
    public enum DiagnosisOption
    {
        Logbook,
        FieldBus,
        IOTerminal,
        DeviceIdentification,
        TimersAndCounter = 6200,
        TechnologyFunction = 6201,
        SafetyDiagnosis = 6202
    }
}
