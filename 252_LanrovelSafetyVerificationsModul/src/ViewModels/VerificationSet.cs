/*
 * Holds the data of one verification on one device: the verification type given at construction,
 * the device object, its type and name text, and the parameters read from it.
 */
namespace Lanrovel.Safety.VerificationsModule.ViewModels
{
    using Lanrovel.Safety.Model;

    using VerificationType = Lanrovel.Safety.View.VerificationType;

    public class VerificationSet
    {
        public VerificationSet(VerificationType verificationType)
        {
            this.VerificationType = verificationType;
        }

        public VerificationType VerificationType { get; set; }

        public object EngineeringDevice { get; set; }

        public string DeviceType { get; set; }

        public string DeviceName { get; set; }

        public IVerificationParameters Parameters { get; set; }
    }
}
