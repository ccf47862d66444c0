/*
 * Registers device strategy classes with SystemManager: one method makes a series of
 * RegisterStrategyComponent calls, each pairing a contract interface with one class that
 * implements it. Several interfaces receive more than one class, for example ISaveParameterSet
 * gets ten, so the registry can hold alternatives for the same contract. The method keeps no
 * state, takes no input and returns nothing. Only type arguments are passed, so no strategy object
 * is built by this method itself.
 */
using Engineering.ComponentModel.DeviceStrategies;
using Lanrovel.Engineering.StrategyLibrary.Logbook;
using Lanrovel.Engineering.StrategyLibrary.SaveParameterSet;
using Lanrovel.Engineering.StrategyLibrary.SetLanrovelDefaultSetting;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Encoder.Contracts.Strategies;
using Lanrovel.Engineering.Password.Contracts.Strategies;
using Lanrovel.Engineering.FactorySettings.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Implements IDeviceStrategiesRegistrar, so any code that holds that interface can trigger the
    /// whole set of registrations through one call without knowing the concrete classes listed
    /// here.
    /// </summary>
    public class DeviceStrategiesRegistrarCommon : IDeviceStrategiesRegistrar
    {
        /// <summary>
        /// Makes 56 registrations across 18 interfaces. There is no branching or error handling
        /// here, so whatever RegisterStrategyComponent does on a duplicate or failing registration
        /// decides what a second call of this method does.
        /// </summary>
        public void RegisterDeviceStrategies()
        {
            // Each call names the interface as the first type argument and the implementing class
            // as the second; swapping them registers a different mapping.
            SystemManager.RegisterStrategyComponent<IApplicationState, IpcApplicationState>();
            SystemManager.RegisterStrategyComponent<IApplicationState, ApplicationStateC2>();
            SystemManager.RegisterStrategyComponent<IApplicationState, ModeApplicationState>();
            // IParameterObservation is registered in two places: seven classes here and
            // ObjectObservationI1018Sub2I6041 further down. Both places add to the same interface,
            // so a new observer can go in either spot.
            SystemManager.RegisterStrategyComponent<IParameterObservation, ControllerStateObserver>();
            SystemManager.RegisterStrategyComponent<IParameterObservation, ControllerAndApplicationStateObserver>();
            SystemManager.RegisterStrategyComponent<IParameterObservation, ControllerAndModeStateObserver>();
            SystemManager.RegisterStrategyComponent<IParameterObservation, CodeObservationC150C507Sub1>();
            SystemManager.RegisterStrategyComponent<IParameterObservation, Parameter200Observation>();
            SystemManager.RegisterStrategyComponent<IParameterObservation, CodeObservationC3>();
            SystemManager.RegisterStrategyComponent<IParameterObservation, ApplicationStateObserver>();
            // Six classes are registered for IControllerState in a row, each as a separate
            // alternative under the same contract.
            SystemManager.RegisterStrategyComponent<IControllerState, ControllerStateC2>();
            SystemManager.RegisterStrategyComponent<IControllerState, ControllerStateC2Sub16>();
            SystemManager.RegisterStrategyComponent<IControllerState, ControllerStateByParameter40>();
            SystemManager.RegisterStrategyComponent<IControllerState, ControllerStateI2822Sub1>();
            SystemManager.RegisterStrategyComponent<IControllerState, ControllerStateI900>();
            SystemManager.RegisterStrategyComponent<IControllerState, ControllerStateI900R08>();
            // Encoder commissioning classes come from the Encoder contracts namespace imported
            // above; only these three are mapped to IEncoderCommissioning.
            SystemManager.RegisterStrategyComponent<IEncoderCommissioning, EncoderCommissioning8400>();
            SystemManager.RegisterStrategyComponent<IEncoderCommissioning, EncoderCommissioning8400BaseLine>();
            SystemManager.RegisterStrategyComponent<IEncoderCommissioning, EncoderCommissioning9400>();
            SystemManager.RegisterStrategyComponent<IApplicationIdentification, IdApplParDesc9400>();
            SystemManager.RegisterStrategyComponent<IApplicationIdentification, IdApplParDescIpc>();
            // IIdentification registrations are split in two: three classes here and two more
            // after the module identification block. All five end up under the same interface.
            SystemManager.RegisterStrategyComponent<IIdentification, IdDevEkz>();
            SystemManager.RegisterStrategyComponent<IIdentification, IdDevEkzSubClass>();
            SystemManager.RegisterStrategyComponent<IIdentification, IdDevIndex1000>();
            // IDeviceModuleIdentification and IIdentification are separate contracts, so each
            // class registered here does not join the IIdentification set above.
            SystemManager.RegisterStrategyComponent<IDeviceModuleIdentification, IdDevMod8400>();
            SystemManager.RegisterStrategyComponent<IDeviceModuleIdentification, IdDevMod8400BL>();
            SystemManager.RegisterStrategyComponent<IDeviceModuleIdentification, IdDevMod9400>();
            SystemManager.RegisterStrategyComponent<IDeviceModuleIdentification, IdDevModAifFif>();
            SystemManager.RegisterStrategyComponent<IDeviceModuleIdentification, IdDevModIPCCards>();
            SystemManager.RegisterStrategyComponent<IDeviceModuleIdentification, IdDevModSliceIO>();
            SystemManager.RegisterStrategyComponent<IIdentification, IdDevNameC3SWVersionC4>();
            SystemManager.RegisterStrategyComponent<IIdentification, IdDevTypeKey>();
            // The only registration for IIdentificationExtension.
            SystemManager.RegisterStrategyComponent<IIdentificationExtension, ExtSliceIoC5xxModuleStrategy>();
            SystemManager.RegisterStrategyComponent<IParameterObservation, ObjectObservationI1018Sub2I6041>();
            SystemManager.RegisterStrategyComponent<IOpticalTracking, OpticalTrackingC2Sub0>();
            SystemManager.RegisterStrategyComponent<IOpticalTracking, OpticalTrackingC2Sub27>();
            // ICompleteParameterSetDownload and IParameterSetDownload, registered next, are
            // distinct interfaces. The three classes here are not alternatives to
            // ParameterSetDownloadDefault.
            SystemManager.RegisterStrategyComponent<ICompleteParameterSetDownload, ParameterSetDownload455OnePs>();
            SystemManager.RegisterStrategyComponent<ICompleteParameterSetDownload, ParameterSetDownloadC465C358FourPs>();
            SystemManager.RegisterStrategyComponent<ICompleteParameterSetDownload, ParameterSetDownloadC465C358OnePs>();
            SystemManager.RegisterStrategyComponent<IParameterSetDownload, ParameterSetDownloadDefault>();
            SystemManager.RegisterStrategyComponent<IParameterSetUpload, ParameterSetUploadDefault>();
            // From here until the save parameter set block, each interface gets exactly one class:
            // password, restart, STO state.
            SystemManager.RegisterStrategyComponent<IPasswordStrategy, PasswordStrategy>();
            SystemManager.RegisterStrategyComponent<IRestartDevice, RestartDeviceC5xxC4xx>();
            SystemManager.RegisterStrategyComponent<ISTOState, STOStateI6041>();
            // These fully qualified names point into the same namespaces brought in by the using
            // directives at the top, so they name the same types as the short forms would.
            SystemManager.RegisterStrategyComponent<ISetLanrovelDefaultSetting, Lanrovel.Engineering.StrategyLibrary.SetLanrovelDefaultSetting.SetLanrovelDefaultSettingC2Sub1>();
            // Ten ISaveParameterSet classes follow in a row. This is the largest group under one
            // interface in this method.
            SystemManager.RegisterStrategyComponent<ISaveParameterSet, Lanrovel.Engineering.StrategyLibrary.SaveParameterSet.SaveParameterSetC18>();
            SystemManager.RegisterStrategyComponent<ISaveParameterSet, Lanrovel.Engineering.StrategyLibrary.SaveParameterSet.SaveParameterSetC18AndC650>();
            SystemManager.RegisterStrategyComponent<ISaveParameterSet, Lanrovel.Engineering.StrategyLibrary.SaveParameterSet.SaveParameterSetC2>();
            SystemManager.RegisterStrategyComponent<ISaveParameterSet, Lanrovel.Engineering.StrategyLibrary.SaveParameterSet.SaveParameterSetC2Sub11>();
            SystemManager.RegisterStrategyComponent<ISaveParameterSet, Lanrovel.Engineering.StrategyLibrary.SaveParameterSet.SaveParameterSetC3>();
            SystemManager.RegisterStrategyComponent<ISaveParameterSet, Lanrovel.Engineering.StrategyLibrary.SaveParameterSet.SaveParameterSetControllerHint>();
            SystemManager.RegisterStrategyComponent<ISaveParameterSet, Lanrovel.Engineering.StrategyLibrary.SaveParameterSet.SaveParameterSetI1010>();
            SystemManager.RegisterStrategyComponent<ISaveParameterSet, Lanrovel.Engineering.StrategyLibrary.SaveParameterSet.SaveParameterSetI2022>();
            SystemManager.RegisterStrategyComponent<ISaveParameterSet, Lanrovel.Engineering.StrategyLibrary.SaveParameterSet.SaveParameterSetI2022Sub3>();
            SystemManager.RegisterStrategyComponent<ISaveParameterSet, Lanrovel.Engineering.StrategyLibrary.SaveParameterSet.SaveParameterSetI2022Sub6>();
            // Last registration: the logbook strategy. To add a strategy, append a call in the
            // same interface-then-class form.
            SystemManager.RegisterStrategyComponent<ILogbookStrategy, Lanrovel.Engineering.StrategyLibrary.Logbook.LogbookReaderParameters>();
        }
    }
}
