namespace Lanrovel.Safety.Model.CipSafety
{
    public class SafetyConfigurationSignatureData
    {
    }
}
