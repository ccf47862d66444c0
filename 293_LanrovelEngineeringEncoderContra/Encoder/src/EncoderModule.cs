using Lanrovel.Engineering;
using Lanrovel.Engineering.Encoder.Contracts.Services;

namespace Lanrovel.Implementations.Encoder
{
    /// <summary>
    /// Registers the encoder description manager and the feedback commissioning service.
    /// </summary>
    public class EncoderModule : IEngineeringModule
    {
        public void AddServices(EngineeringServicesContainer services)
        {
            services
                .Add<IEncoderDescriptionManager, EncoderDescriptionManager>()
                .Add<IFeedbackCommissioningService, FeedbackCommissioningService>();
        }

        public void Initialize()
        {
        }
    }
}
