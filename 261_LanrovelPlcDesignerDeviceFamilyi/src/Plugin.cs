/*
 * Provides the i9xx device-family service to the host: it tests for i9xx programmable devices and
 * their soft PLC parameters, and wires device-specific checks into compile, login, download and
 * offline-boot events. OnAllSystemInstancesAvailable starts Init only in a matching host process.
 * Init runs at most once, registers add-ins and device strategies, and subscribes the handlers
 * only when all referenced plug-ins are present. Each handler resolves the PLC device of the
 * application from the event's GUID and then calls TaSelection0x4000, I9xxFunctions,
 * LanrovelMonitoringService or Safety.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.AddIn.DeviceI750;
using Lanrovel.AddIn.DeviceI900;
using Lanrovel.PlcDesigner.DeviceFamilyi9xx.Contracts;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using System;
using System.Diagnostics;
using I900 = Lanrovel.Engineering.DeviceI900.Strategies;
using I750 = Lanrovel.Engineering.DeviceI750.Strategies;
using ProjectS = Lanrovel.Engineering.Device.Contracts.Services;

namespace Lanrovel.PlcDesigner.DeviceFamilyi9xx.Plugin
{
  [TypeGuid("{6E59117E-21CA-464D-885A-758E19533C1E}")]
  [SystemInterface("Lanrovel.PlcDesigner.i9xx.Contracts.ILanrovelI9xx")]
  internal class Plugin : ILanrovelI9xx, ISystemInstanceRequiresInitialization
  {
    /*
     Bus- und NC-Motion
     Virtuelles Gerät: Lanrovel HW controller 9300 STANDARD IRT
      Typkennung: 1028d 0100h 9588d 0000h oder 1028d 0100h

     Soft PLC
     Virtuelles Gerät: Lanrovel SW Controller0 no VESC 9400 on XCAT
      Typkennung: 1028d 0050h 9588d 0000h

     Virtuelles Gerät: Lanrovel SW Controller0 no VESC 9400 on XCAT (APSL-VES)
      gleiche Typkennung wie "Lanrovel SW Controller0 no VESC 9400 on XCAT"

     Virtuelles Gerät: Lanrovel SW Controller0 no VESC 9400 on XCAT with I-750
      Typkennung: 1028d 0050h 9588d 001Bh

     I900er Motion
     Virtuelles Gerät: Lanrovel SW Controller0 no VESC 9400 on TwinCAT
      Typkennung: 1028d 0080h 9588d 0000h

     Virtuelles Gerät:Lanrovel SW Controller0 no VESC 9400 on TwinCAT (APSL-VES) und Lanrovel OPC-UA Controller0 no VESC 9400 on TwinCAT
       gleiche Typkennung wie "Lanrovel SW Controller0 no VESC 9400 on TwinCAT"

     Virtuelles Gerät: Lanrovel i-900 axis
       Typkennung: 1028d 0100h

     Hinweis: getestet werden sollte an der SPS immer auf den Typ 1028/0080 mit dem Namen "Lanrovel SW Controller0 no VESC 9400 on TwinCAT", weil Laufzeitsystemversionsprüfung
    */
    private const string TargetIdI900 = "1028 80";
    /// <summary>
    /// Static, so the once-only guard holds across all instances of the class in the process.
    /// </summary>
    private static bool _isInitialized;

    #region ISysteminstanceRequiresInitialization

    private void Init()
    {
      // Ensure that this method is only called once
      if (_isInitialized)
      {
        return;
      }
      // Set before registration, so if registering add-ins or strategies throws, a later call does
      // not retry.
      _isInitialized = true;
      RegisterAddIn();   
      RegisterDeviceSpecificStratagies();

      // Without all four plug-ins the add-ins and strategies stay registered but no event is
      // subscribed; the handlers use these plug-ins without null checks.
      if (!AreAllReferencedPlugInsAvailable())
      {
        return;
      }

      // The host declares these events on ILanguageModelManager21 and IOnlineManager2.
      ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).BeforeCompile += LanguageModelMgr_BeforeCompile;
      APEnvironment.ObjectMgr.ObjectAdded += ObjectMgr_ObjectAdded;
      ((IOnlineManager2)APEnvironment.OnlineMgr).BeforeApplicationLogin += OnlineMgr_BeforeApplicationLogin;
      ((IOnlineManager2)APEnvironment.OnlineMgr).BeforeApplicationDownload += Plugin_BeforeApplicationDownload;
      ((IOnlineManager9)APEnvironment.OnlineMgr).AfterOfflineBootApplication += AfterOfflineBootApplication;

      if (APEnvironment.LanrovelParameter != null)
      {
        APEnvironment.LanrovelParameter.LxdGenerator.OnAddTaDefaults += LxdGenerator_OnAddTaDefaults;
        APEnvironment.LanrovelParameter.ParamDeviceManager.OnCheckHasSafetyParameter += ParamDeviceManager_OnCheckHasSafetyParameter;
      }
    }

    /// <summary>
    /// Registers the i900 device strategies plus function strategy factories for both i900 and i750
    /// with the engineering system's strategy manager.
    /// </summary>
    private void RegisterDeviceSpecificStratagies()
    {
      ProjectS.IDeviceStrategyManager deviceStrategyManager = APEnvironment.EngineeringSystemProvider.DeviceStrategyManager;
      deviceStrategyManager.AddDeviceStrategies(new I900.DeviceStrategies.DeviceStrategiesRegistrarI900());
      deviceStrategyManager.AddFunctionStrategyFactory(new I900.FunctionStrategies.FunctionStrategyFactoryI900());
      deviceStrategyManager.AddFunctionStrategyFactory(new I750.FunctionStrategies.FunctionStrategyFactoryI750());
    }

    private void RegisterAddIn()
    {
      Lanrovel.Engineering.AddInManagement.Contracts.Services.IAddInManager addInManager = APEnvironment.EngineeringSystemProvider.AddInManager;

      DeviceI900AddIn deviceI900AddIn = new DeviceI900AddIn();
      addInManager.RegisterAddIn(deviceI900AddIn);

      DeviceI750AddIn deviceI750AddIn = new DeviceI750AddIn();
      addInManager.RegisterAddIn(deviceI750AddIn);
    }

    #endregion ISysteminstanceRequiresInitialization

    private bool AreAllReferencedPlugInsAvailable()
    {
      return APEnvironment.LanrovelUtilities != null
        && APEnvironment.LanrovelLesAdapter != null
        && APEnvironment.LanrovelParameter != null
        && APEnvironment.LanrovelEssential != null;
    }

    /// <summary>
    /// Fires for every added object, and objects that are not devices are passed on as null.
    /// </summary>
    private static void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
    {
      TaSelection0x4000.TryToSetToPTA(APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object as IDeviceObject);
    }

    private static void LanguageModelMgr_BeforeCompile(object sender, CompileEventArgs e)
    {
      if (e.ApplicationGuid.Equals(Guid.Empty))
      {
        // ignore compiles which are done during processing of compiler directives
        return;
      }

      // The PTA check runs before the cycle time update; if it throws, the update is skipped and
      // the exception is shown as an error message instead of reaching the compile.
      try
      {
        TaSelection0x4000.OnCompile_CheckIfPTA(e.ApplicationGuid);
        I9xxFunctions.SetIoDriverCycleTime(e.ApplicationGuid);

      }
      catch (Exception ex)
      {
        APEnvironment.Engine.MessageService.Error(ex.Message);
      }
    }

    private static void OnlineMgr_BeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
    {
      // The event's ObjectGuid is used as the application GUID to find both the PLC device and its
      // online device, and if either is missing the login goes ahead unchecked.
      Guid soloDevGuid = e.ObjectGuid;
      IDeviceObject deviceObjectPLC = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(soloDevGuid);
      IOnlineDevice onlineDevice = APEnvironment.LanrovelUtilities.Online.GetOnlineDeviceFromApplication(soloDevGuid);
      if (onlineDevice == null || deviceObjectPLC == null)
      {
        return;
      }

      // Only PLCs whose device description declares TA selection support are checked.
      if (APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(deviceObjectPLC.MetaObject.ObjectGuid).SupportOfTaSelection)
      {
        // Login is cancelled with a message naming the device unless the project is configured for
        // PTA.
        if (TaSelection0x4000.CheckIfPTA(soloDevGuid) != TaSelection0x4000.ResultIsPTA.PTA)
        {
          e.Cancel(new Exception(string.Format(Properties.Resources.NoPTA, deviceObjectPLC.MetaObject.Name)));
          return;
        }

        LanrovelMonitoringService.TaSelection tasel = LanrovelMonitoringService.GetCurrentTaSelection(onlineDevice, out bool error);
        // If reading fails, nothing is written and login continues. Otherwise the project's value
        // is pushed when it differs: if the device reports 5 and the project holds 7, then 7 is
        // sent. The write result is not checked.
        if (!error)
        {
          uint myvalue = TaSelection0x4000.GetTASelectionFrom0x4000(soloDevGuid);
          if (tasel.CurrentTa != myvalue)
          {
            LanrovelMonitoringService.SetNewTaSelection(onlineDevice, myvalue);
          }
        }
      }
    }

    private static void Plugin_BeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
    {
      // Only download events carry KindOf, so other argument types are ignored.
      if (e is not OnlineCancelDownloadEventArgs ev)
      {
        return;
      }
      IDeviceObject9 deviceObjectPLC = (IDeviceObject9)APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(ev.ObjectGuid);

      if (deviceObjectPLC != null && ((IDeviceObject4)deviceObjectPLC).SimulationMode)
      {
        //Do not check the project for simulations!
        return;
      }

      // Only full downloads are checked; other download kinds pass without the CRC comparison.
      if (ev.KindOf == KindOfDownloadCommand.Full && deviceObjectPLC != null)
      {
        ILesControllerDevice lesControllerDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(deviceObjectPLC.MetaObject.ObjectGuid) as ILesControllerDevice;

        if (lesControllerDevice != null)
        {
          // The CRC comparison runs only when the PLC's LES device has safety parameters, and a
          // mismatch cancels the download.
          if (Safety.CheckLesDeviceHasSefetyParameter(lesControllerDevice, out _))
          {
            bool compareShowOk = Safety.CompareSafetyCRCFromDevice(lesControllerDevice);
            if (!compareShowOk)
            {
              ev.Cancel(new Exception(Properties.Resources.OnlineBootProjectSafetyCRCAreDifferently));
            }
          }
        }
      }
    }

    private void AfterOfflineBootApplication(object sender, OnlineEventArgs e)
    {
      // Reacts only to offline boot-application creation with string data. The information message
      // appears when the PLC's LES device carries safety parameters, and errors are shown rather
      // than thrown.
      if (e is not OnlineEventArgs2 e2 || e2.Cause != OnlineEventCause.BootOfflineApplication || e2.Data is not string)
      {
        return;
      }

      try
      {
        IDeviceObject deviceObjectPLC = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(e.GuidObject);
        if (deviceObjectPLC != null)
        {
          ILesControllerDevice lesControllerDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(deviceObjectPLC.MetaObject.ObjectGuid) as ILesControllerDevice;

          if (lesControllerDevice != null)
          {
            if (Safety.CheckLesDeviceHasSefetyParameter(lesControllerDevice, out _))
            {
              APEnvironment.Engine.MessageService.Information(Properties.Resources.OfflineBootProjectContainsSafteyParameter);
            }
          }
        }
      }
      catch (Exception ex)
      {
        APEnvironment.Engine.MessageService.Error(ex.Message);
      }
    }

    private void LxdGenerator_OnAddTaDefaults(object sender, LxdGeneratorAddTaDefaultsEventArgs e)
    {
      // PLCs without an LES controller device get no default.
      ILesControllerDevice plcLesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(e.DeviceObjectPlc.MetaObject.ObjectGuid) as ILesControllerDevice;
      if (plcLesDevice == null)
      {
        return;
      }

      if (APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(plcLesDevice.DeviceObjectGuid).SupportOfTaSelection)
      {
        uint taself = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaNumber(APEnvironment.LanrovelLesAdapter.TaIdentification.GetProductCode(e.DeviceObjectPlc));
        // A TA number at or above TaPtaNumber is replaced by TaFirstPtaNumber, and a lower one is
        // used as is: if TaPtaNumber were 10, then 12 becomes TaFirstPtaNumber and 4 stays 4.
        uint datavalue = (taself >= APEnvironment.LanrovelLesAdapter.TaIdentification.TaPtaNumber) ? APEnvironment.LanrovelLesAdapter.TaIdentification.TaFirstPtaNumber : taself;
        // The default is stored as decimal text under the TA selection index and subindex from
        // TaSelection0x4000.
        e.DefaultValues.Add(new LxdGeneratorAddTaDefaultsEventArgs.DefaultValueEntry(TaSelection0x4000.TaSelectionIndex, TaSelection0x4000.TaSelectionSubIndex, datavalue.ToString()));
      }
    }

    private void ParamDeviceManager_OnCheckHasSafetyParameter(object sender, CheckHasSafetyParameterEventArgs e)
    {
      // Forwards the safety check for the event's LES device, including whether it is a safety
      // motion drive.
      e.HasSafety = Safety.CheckLesDeviceHasSefetyParameter(e.LesDevice, out bool isSafetyMotionDrive);
      e.IsSafetyMotionDrive = isSafetyMotionDrive;
    }

    public bool IsI9xxProgrammableDevice(IDeviceObject devObj)
    {
      // True only for a non-null device of the soft PLC logic type whose Id starts with "1028 80"
      // by ordinal comparison; an Id such as "1028 0100" does not match.
      return devObj != null
                   && (devObj.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.SoftPlcLogic)
                   && (devObj.DeviceIdentification.Id.IndexOf(TargetIdI900, StringComparison.Ordinal) == 0);
    }

    public bool IsI9xxSoftPlcParameter(IDeviceObject devObj, int parIndex)
    {
      // Index 0x4001 or any index from 0x500A to 0x57FF inclusive counts, so 0x57FF does and
      // 0x5000 does not; other devices always return false.
      return IsI9xxProgrammableDevice(devObj) && ((parIndex == 0x00004001) || (parIndex >= 0x0000500A && parIndex <= 0x000057FF));
    }

    public void OnAllSystemInstancesAvailable()
    {
      // In any other host process nothing is registered and no event is subscribed.
      string procname = Process.GetCurrentProcess().ProcessName;
      // Initialises only when hosted in a process whose name contains PlcDesigner or ElreVia,
      // ignoring case.
      if (procname.IndexOf("PlcDesigner", StringComparison.OrdinalIgnoreCase) >= 0
              || (procname.IndexOf("ElreVia", StringComparison.OrdinalIgnoreCase) >= 0))
      {
        Init();
      }
    }
  }
}
