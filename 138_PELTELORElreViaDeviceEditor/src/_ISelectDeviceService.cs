/*
 * Declares dialogs that choose a gateway and a device. Each version changes what is returned:
 * first an address, then a target description, then a filtered choice.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceEditor
{
	/// <summary>
	/// Provides a possibility to choose a gateway and a matching device to it.
	/// </summary>
	[ReleasedInterface]
	public interface ISelectDeviceService
	{
    void Invoke(IWin32Window window, out string stGateway, out IDeviceAddress address, out IDeviceIdentification deviceIdent);

	}

  [ReleasedInterface]
  public interface ISelectDeviceService2 : ISelectDeviceService
  {
    /// <summary>
    /// Same output slots as the base Invoke, except that the device address becomes an
    /// ITargetDescription2.
    /// </summary>
    void Invoke(IWin32Window window, out string stGateway, out ITargetDescription2 targetDesc, out IDeviceIdentification deviceIdent);
  }

	[ReleasedInterface]
	public interface ISelectDeviceService3 : ISelectDeviceService2
	{
    /// <summary>
    /// Also takes a device identification to match, a gateway to use and two flags.
    /// </summary>
    void InvokeWithFilter(IWin32Window window, out string stGateway, out ITargetDescription2 targetDesc, out IDeviceIdentification deviceIdent, IDeviceIdentification devidToMatch, IGateway gwToUse, bool bIsSimpleComMode, bool bFilterByTargetID);
	}
}
