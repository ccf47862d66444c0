/*
 * Runs one program bin file download against one device and reports progress and the outcome to a
 * transfer message handler. The constructor records the device and whether its connection is
 * sequential. The file paths and the start/stop flags are set before Execute runs. Execute
 * resolves the device strategy, can inhibit the controller and stop the application, downloads,
 * and can then restart the application and re-enable the controller. During the download the
 * strategy calls back through NotifyProgress and NotifyError, which forward to the handler that
 * Execute stored.
 */
using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Model;
using Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Microsoft.Practices.Unity;
namespace Lanrovel.Implementations.ProgramBinFileTransfer;
public class ProgramBinFileDownloadTransfer : IProgramBinFileDownloadTransfer, ITransfer, IProgramBinFileTransferNotification
{
	private IDeviceStrategyManager deviceStrategyManager;

	private IControllerState controllerState;

	private IApplicationState applicationState;

	/// <summary>
	/// Null until Execute resolves a strategy. Once set, it makes StoreValues throw and lets Abort
	/// act.
	/// </summary>
	private IProgramBinFileDownload strategy;

	private string programBinFile;

	private string applicationDataLC9File;

	[Dependency]
	public IDeviceStrategyManager DeviceStrategyManager
	{
		get
		{
			// The first read while the field is unset calls SystemManager.InjectServices(this);
			// the same lazy pattern is used for ControllerState and ApplicationState.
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

	[Dependency]
	public IControllerState ControllerState
	{
		get
		{
			if (controllerState == null)
			{
				SystemManager.InjectServices(this);
			}
			return controllerState;
		}
		set
		{
			controllerState = value;
		}
	}

	[Dependency]
	public IApplicationState ApplicationState
	{
		get
		{
			if (applicationState == null)
			{
				SystemManager.InjectServices(this);
			}
			return applicationState;
		}
		set
		{
			applicationState = value;
		}
	}

	public ITransferMessageHandler MessageHandler { get; private set; }

	public TransferState State { get; private set; }

	public IDevice Device { get; private set; }

	public bool InhibitController { get; internal set; }

	public bool StopApplication { get; internal set; }

	public bool StartApplication { get; internal set; }

	public bool EnableController { get; internal set; }

	public bool IsSequential { get; private set; }

	public ProgramBinFileDownloadTransfer(IDevice device)
	{
		State = TransferState.Initialized;
		Device = device;
		IsSequential = IsSequentialDevice(device);
	}

	internal static bool IsSequentialDevice(IDevice device)
	{
		// A missing connection manager or a missing connection both give false, through the
		// null-conditional call and the check below.
		IConnection connection = SystemManager.GetService<IConnectionManager>()?.GetConnection((IConnectableElement)device);
		if (connection == null)
		{
			return false;
		}
		// Only a channel whose name equals this literal exactly counts as sequential. The string
		// comparison is ordinal and case-sensitive.
		if (connection.Channel.Name == "Lanrovel Digitec OPC Tunnel")
		{
			return true;
		}
		return false;
	}

	public void StoreValues(string binFile, string applicationDataFile)
	{
		// The paths are fixed once Execute has found a strategy. A failed strategy lookup leaves
		// the field null, so values can still be stored after that.
		if (strategy != null)
		{
			throw new InvalidOperationException("Transfer already started.");
		}
		programBinFile = binFile;
		applicationDataLC9File = applicationDataFile;
	}

	public void Execute(ITransferMessageHandler messageHandler)
	{
		// State becomes Running before any check and changes to Failed on each early return below.
		State = TransferState.Running;
		MessageHandler = messageHandler;
		strategy = DeviceStrategyManager.GetStrategy<IProgramBinFileDownload>(Device);
		if (strategy == null)
		{
			MessageHandler.NotifyError(this, Resources.NoDownloadStrategy);
			State = TransferState.Failed;
			return;
		}
		if (!strategy.HasProgramBinFileDownload)
		{
			MessageHandler.NotifyError(this, Resources.NotSupported);
			State = TransferState.Failed;
			return;
		}
		// Each state change happens only if its flag is set and the device supports it; the
		// application state must be ReadWrite, not just readable.
		if (InhibitController && ControllerState.HasControllerState(Device))
		{
			ControllerState.SetControllerState(Device, global::Lanrovel.Model.Device.ControllerState.Inhibit);
		}
		if (StopApplication && ApplicationState.HasApplicationState(Device) == ApplicationStateAccess.ReadWrite)
		{
			ApplicationState.SetApplicationState(Device, global::Lanrovel.Model.Device.ApplicationState.Stopped);
		}
		// The result is kept, but the start and enable steps below run whether the download
		// succeeded or not.
		bool flag = strategy.DownloadProgramBinFile(programBinFile, applicationDataLC9File, this);
		if (StartApplication && ApplicationState.HasApplicationState(Device) == ApplicationStateAccess.ReadWrite)
		{
			ApplicationState.SetApplicationState(Device, global::Lanrovel.Model.Device.ApplicationState.Running);
		}
		if (EnableController && ControllerState.HasControllerState(Device))
		{
			ControllerState.SetControllerState(Device, global::Lanrovel.Model.Device.ControllerState.Enabled);
		}
		// An Abort that came in while the download ran keeps its Aborted state.
		if (State != TransferState.Aborted)
		{
			State = ((!flag) ? TransferState.Failed : TransferState.Successful);
		}
	}

	public void Abort()
	{
		// If Execute has not yet found a strategy, this does nothing and State keeps its current
		// value.
		if (strategy != null)
		{
			strategy.Abort();
			State = TransferState.Aborted;
		}
	}

	public void NotifyProgress(int current, int max, string message)
	{
		// MessageHandler is assigned only in Execute, so these callbacks are meant to be invoked
		// while a transfer runs.
		MessageHandler.NotifyProgress(this, current, max, message);
	}

	public void NotifyError(object transferError)
	{
		string message = "";
		// A null error object is still reported, with an empty message.
		if (transferError != null)
		{
			message = transferError.ToString();
		}
		MessageHandler.NotifyError(this, message);
	}
}
