/*
 * Reports what a device supports for program bin file download and creates transfers that callers
 * configure before running them. Each Has... query finds the device's download strategy through
 * the device strategy manager and returns false when there is none.
 * GetProgramBinFileDownloadTransfer returns a fresh transfer. SetStartStopOptions and
 * SetValuesToDownload then fill in that transfer, and both need the concrete
 * ProgramBinFileDownloadTransfer type. Each service method is wrapped in tracing enter and leave
 * calls.
 */
using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Model;
using Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
namespace Lanrovel.Implementations.ProgramBinFileTransfer;
[Component]
public class ProgramBinFileDownloadComponent : IProgramBinFileDownload
{
	/// <summary>
	/// Set once in the constructor and used for the enter and leave records in every service
	/// method.
	/// </summary>
	private readonly ITracing tracing;

	private IDeviceStrategyManager deviceStrategyManager;

	[Dependency]
	public IDeviceStrategyManager DeviceStrategyManager
	{
		get
		{
			// The first read while the field is unset calls SystemManager.InjectServices(this)
			// before returning the field; a value set through the setter skips that call.
			if (deviceStrategyManager == null)
			{
				SystemManager.InjectServices(this);
			}
			return deviceStrategyManager;
		}
		set
		{
			deviceStrategyManager = value;
		}
	}

	public ProgramBinFileDownloadComponent()
	{
		tracing = SystemManager.GetTracing(this);
	}

	public bool HasProgramBinFileDownload(IDevice device)
	{
		tracing.EnterService(device);
		// Tracing is entered before this check, so a null device throws without a matching
		// LeaveService.
		if (device == null)
		{
			throw new ArgumentNullException("device");
		}
		bool flag = false;
		// The name is fully qualified because this class implements the Services interface
		// IProgramBinFileDownload, and the strategy contract has the same name.
		global::Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Strategies.IProgramBinFileDownload strategy = DeviceStrategyManager.GetStrategy<global::Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Strategies.IProgramBinFileDownload>(device);
		// A device with no registered strategy is treated as unsupported, so the result is false
		// rather than an error.
		if (strategy != null)
		{
			flag = strategy.HasProgramBinFileDownload;
		}
		tracing.LeaveService(flag);
		return flag;
	}

	public bool HasCurveDataSupport(IDevice device)
	{
		tracing.EnterService(device);
		if (device == null)
		{
			throw new ArgumentNullException("device");
		}
		bool flag = false;
		// This is the same lookup as in HasProgramBinFileDownload; only the strategy reports
		// curve-data support.
		global::Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Strategies.IProgramBinFileDownload strategy = DeviceStrategyManager.GetStrategy<global::Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Strategies.IProgramBinFileDownload>(device);
		if (strategy != null)
		{
			flag = strategy.HasCurveDataSupport;
		}
		tracing.LeaveService(flag);
		return flag;
	}

	public bool HasSecondFlash(IDevice device)
	{
		tracing.EnterService(device);
		if (device == null)
		{
			throw new ArgumentNullException("device");
		}
		global::Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Strategies.IProgramBinFileDownload strategy = DeviceStrategyManager.GetStrategy<global::Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Strategies.IProgramBinFileDownload>(device);
		bool result = false;
		if (strategy != null)
		{
			result = strategy.HasSecondFlash;
		}
		tracing.LeaveService(result);
		return result;
	}

	public IProgramBinFileDownloadTransfer GetProgramBinFileDownloadTransfer(IDevice device)
	{
		tracing.EnterService(device);
		if (device == null)
		{
			throw new ArgumentNullException("device");
		}
		// Each call builds a new transfer in the Initialized state. Its strategy is only resolved
		// when it executes, so support is not checked here.
		IProgramBinFileDownloadTransfer programBinFileDownloadTransfer = new ProgramBinFileDownloadTransfer(device);
		tracing.LeaveService(programBinFileDownloadTransfer);
		return programBinFileDownloadTransfer;
	}

	public void SetStartStopOptions(IProgramBinFileDownloadTransfer transfer, bool inhibitController, bool stopApplication, bool startApplication, bool enableController)
	{
		tracing.EnterService(transfer, inhibitController, stopApplication, startApplication, enableController);
		if (transfer == null)
		{
			throw new ArgumentNullException("transfer");
		}
		// The cast throws InvalidCastException for any other IProgramBinFileDownloadTransfer
		// implementation, because only this concrete type has the internal option setters.
		ProgramBinFileDownloadTransfer programBinFileDownloadTransfer = (ProgramBinFileDownloadTransfer)transfer;
		// Execute reads these flags: inhibit and stop apply before the download, and start and
		// enable apply after it.
		programBinFileDownloadTransfer.InhibitController = inhibitController;
		programBinFileDownloadTransfer.StopApplication = stopApplication;
		programBinFileDownloadTransfer.StartApplication = startApplication;
		programBinFileDownloadTransfer.EnableController = enableController;
		tracing.LeaveService();
	}

	public void SetValuesToDownload(IProgramBinFileDownloadTransfer transfer, string programBinFile, string applicationDataLC9File)
	{
		tracing.EnterService(transfer, programBinFile);
		if (transfer == null)
		{
			throw new ArgumentNullException("transfer");
		}
		// Either file alone is enough, and the exception is raised only when both are null or
		// empty. For example, (null, "a.lc9") passes while ("", null) throws.
		if (string.IsNullOrEmpty(programBinFile) && string.IsNullOrEmpty(applicationDataLC9File))
		{
			throw new ArgumentNullException("programBinFile");
		}
		((ProgramBinFileDownloadTransfer)transfer).StoreValues(programBinFile, applicationDataLC9File);
		tracing.LeaveService();
	}
}
