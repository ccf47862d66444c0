namespace Lanrovel.Engineering.Encoder.Contracts.Model
{
    /// <summary>
    /// Device-specific feedback configuration that an encoder commissioning strategy hands out and
    /// takes back (see FeedbackConfigurationDataI900 and FeedbackConfigurationDataLorlaTix).
    /// </summary>
    public interface IFeedbackConfigurationData
    {
    }
}
