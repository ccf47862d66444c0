/*
 * Registers this assembly's services with the engineering container: the download component as
 * IProgramBinFileDownload and the transfer class as IProgramBinFileTransferNotification.
 * Initialize does nothing.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Services;
using Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.SystemFacade;
namespace Lanrovel.Implementations.ProgramBinFileTransfer;
public class ProgramBinFileTransferModule : IEngineeringModule
{
	public void AddServices(EngineeringServicesContainer services)
	{
		services.Add<IProgramBinFileDownload, ProgramBinFileDownloadComponent>().Add<IProgramBinFileTransferNotification, ProgramBinFileDownloadTransfer>();
	}

	public void Initialize()
	{
	}
}
