/*
 * Declares a window that takes verification sets, each a device object with its type, name and
 * parameters, and carries which VerificationType applies.
 */
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.View
{
	public interface IVerificationWindow : IWindow
	{
		void AddAddressVerificationSet(object engineeringDevice, string deviceType, string deviceName, IVerificationParameters parameters);
		VerificationType VerificationType { get; set; }
		
	}
}
