using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>device repository access interface</para>
	/// </summary>
	/// <remarks>
	/// <para><b>threading rules</b>: all methods are thread-safe - can be called from any thread at any time, however the <b>general threading rules</b> remain:</para>
	/// <para>- When not called from the main thread, they MUST be wrapped in a <c>TryEnter</c>-<c>Exit</c> block.</para>
	/// <para>- When called from the main thread they don't have to be wrapped.</para>
	/// </remarks>
	[ReleasedInterface]
	public interface IDeviceRepository8 : IDeviceRepository7
	{
		/// <summary>
		/// <para>Detects if the DeviceContribution for external converters is missing for a given device description.</para>
		/// </summary>
		/// <remarks>
		/// <para>Further info about what this might mean exactly see here: <c>ELREVIA_HOME//ELREVIA\InstallScripts\ReadMe_MissingDeviceDescDownload.txt</c></para>
		/// </remarks>
		/// <param name="devdesc">device description</param>
		/// <returns>true if the required DeviceContribution is currently missing</returns>
		bool ExternalConverterMissing(IDeviceDescription devdesc);
		
		/// <summary>
		/// <para>Re-imports the passed device description</para>
		/// </summary>
		/// <param name="devdesc">The device description to re-import.</param>
		/// <remarks>
		/// This method does not fail if the passed device description is not currently installed; the method will
		/// just re-import any whatever device description object that corresponds to the same device that
		/// you've passed in.
		/// </remarks>
		void ReimportDeviceDescription(IDeviceDescription devdesc );
		
		/// <summary>
		/// <para>Re-imports all installed device descriptions.</para>
		/// </summary>
		void ReimportDeviceDescriptions();
	}
}
