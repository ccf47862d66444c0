using Engineering.Model.IoLink;
using Lanrovel.Engineering;
using Lanrovel.Model.Device;



namespace Engineering.Services.IoLink
{
	/// <summary>
	/// Works out which terminal function a terminal currently has.
	/// </summary>
	[Service]
	public interface ITerminalFunctionIdentification
	{
		/// <summary>
		/// With null options the defaults of TerminalFunctionIdentificationOptions are not given
		/// explicitly; check the implementation.
		/// </summary>
		TerminalFunction IdentifyTerminalFunction(IDevice device, int terminalNumber, TerminalFunctionIdentificationOptions options = null);

		/// <summary>
		/// Method to refresh iodd assignments - sometimes there are IODD pairs (~version/revision) that are not identified and assigned by tool
		/// (depends on how such pairs are registered in different IODD repositories). It can happen that device description is using an IODD
		/// that was not correct identified during the search and tool assigns an embedded one. Although correct IODD is available in repository.
		/// So user shall have the option to correct this.
		/// </summary>
		/// <param name="device"></param>
		void RefreshIoddAssignments(IDevice device);

		/// <summary>
		/// Compares the ids stored in the terminal function with the ones now found for the
		/// terminal.
		/// </summary>
		bool ConfiguredIdsAndCurrentIdsAreIdentical(IDevice device, ITerminalCapabilities terminalCapabilities, TerminalFunction terminalFunction);
	}
}
