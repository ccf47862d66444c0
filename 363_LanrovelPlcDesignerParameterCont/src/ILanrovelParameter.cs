using System;

using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

using Lanrovel.Engineering.Parameter.Contracts.Model;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using Lanrovel.Engineering.DeviceIPC.Contracts;
using System.IO;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using PELTELOR.ElreVia.DeviceEditor;


namespace Lanrovel.PlcDesigner.Parameter.Contracts
{

   /// <summary>
   /// Main entry point of the parameter handling: file names, managers, controls and events.
   /// </summary>
   public interface ILanrovelParameter
   {
      /// <summary>
      /// Gets the file name of the project lxd file.
      /// </summary>
      /// <param name="guidPlcDevice"> The unique identifier of the MC/MD device.</param>
      /// <returns>File name without path.</returns>
      string GetPlcProjectLxdFileName(Guid guidPlcDevice);
      
      /// <summary>
      /// Gets the unique identifier of the parameter process data object that is linked to the application via TA reference list.This parameter process data object is 
      /// not unique and depends on the project only.
      /// </summary>
      /// <param name="guidPlcDevice">The unique identifier of the MC/MD device.</param>
      /// <param name="timeStamp">Timestamp to create a unique identifier for the project .ldp file </param>
      /// <returns>File name without path.</returns>
      string GetLdpFileNameForDisplayTabPages(Guid guidPlcDevice, long timeStamp);

      /// <summary>
      /// Gets the unique identifier of the merged parameter process data object that is linked to the application via TA reference list.This parameter process data object is 
      /// not unique and depends on the project only.
      /// </summary>
      /// <param name="guidPlcDevice">The unique identifier of the MC/MD device.</param>
      /// <param name="timeStamp">Timestamp to create a unique identifier for the project .ldp file </param>
      /// <returns>File name without path.</returns>
      string GetMergedLdpFileNameForDisplayTabPages(Guid guidPlcDevice, long timeStamp);

      /// <summary>
      /// Gets the file name of the project lpk file.
      /// </summary>
      /// <param name="guidPlcDevice">The unique identifier of the MC/MD device.</param>
      /// <returns>File name without path.</returns>
      string GetPlcProjectLpkFileName(Guid guidPlcDevice);

      /// <summary>
      /// Gets the file name of the project lxd file.
      /// </summary>
      /// <param name="guidPlcDevice">The unique identifier of the MC/MD device.</param>
      /// <param name="timeStamp">Timestamp to create a unique identifier for the project lxd file name.</param> 
      string GetPlcProjectSoftPlcParameterConfigurationFileName(Guid guidPlcDevice, long timeStamp);

      /// <summary>
      /// Get the SubDirectory of the ParameterSet for the Controller which 
      /// is separated from FieldDevices on the Target
      /// </summary>
      string GetControllerSeparatedFromFieldDevicesParameterSetFileSubDirectoryOnTarget();
      /// <summary>
      /// Deletes the *.ldp File in Temp Directory. 
      /// </summary>
      /// <param name="guidPlcDevice">The unique identifier of the MC/MD device.</param>
      void DeleteLdpFileNameForDisplayTabPages(Guid guidPlcDevice);

      /// <summary>
      /// Returns a parameter Id based on index and subIndex.
      /// Depending on the complete used range.
      /// </summary>
      /// <param name="index">Index of the parameter.</param>
      /// <param name="subIndex">SubIndex of the parameter.</param> 
      ParameterId CreateSoftPlcParameterId(int index, int subIndex);

      /// <summary>
      /// Returns the MotionCenterLanrovel motion diagnostic control for a function block type or null, if the diagnostic control is not available.
      /// </summary>
      /// <param name="fbTypeName">Name of the function block.</param>
      IMotionControlInfo GetLanrovelMotionDiagnosticControl(string fbTypeName);

      /// <summary>
      /// Returns the MotionCenterLanrovel motion setting control for a function block type or null, if the diagnostic control is not available.
      /// </summary>
      /// <param name="fbTypeName">Name of the function block.</param>
      IMotionControlInfo[] GetLanrovelMotionSettingControls(string fbTypeName);
      
      /// <summary>
      /// Gets the instance of (SoftPLC)ParamDeviceManager.
      /// </summary>
      ISoftPlcParamDeviceManager SoftPlcParamDeviceManager { get; }

      /// <summary>
      /// Gets the instance of (SoftPLC)ParamDeviceManager.
      /// </summary>
      IParamDeviceManager ParamDeviceManager { get; }

      /// <summary>
      /// Gets the instance of CalledFromEvents.
      /// </summary>
      ICalledFromEvents CalledFromEvents { get; }

      /// <summary>
      /// Gets the instance of the LxdGenerator.
      /// </summary>
      ILxdGenerator LxdGenerator { get; }

      /// <summary>
      /// Inits the LES system
      /// </summary>
      /// <param name="applicationDirectory">The application directory of the PLC-Designer <see cref="DirectoryInfo"/>.</param>
      void InitLesSystem(DirectoryInfo applicationDirectory);

      /// <summary>
      /// Creates the help application parameter provider
      /// </summary>
      /// <param name="lesControllerDevice">LesControllerDevice instance <see cref="ILesControllerDevice"/>.</param>
      /// <returns>Returns help application parameter provider instance.</returns>
      IHelpApplicationParameterProvider CreateHelpApplicationParameterProvider(ILesControllerDevice lesControllerDevice);

      /// <summary>
      /// Creates a control for the parameter set option.
      /// </summary>
      /// <param name="editor">The editor where the new control is placed at.</param>
      Control CreateParSetOptionControl(IConnectorEditor editor);

      /// <summary>
      /// Get the parameter sets to show them in a ComboBox. Only the parameter sets that
      /// are usefully are returned.
      /// </summary>
      /// <param name="guidDevice">Guid of the device.</param>
      /// <returns>Array of possible parameter sets.</returns>
      SelectableParSetData[] GetSelectableParameterSets(Guid guidDevice);

      /// <summary>
      /// Initializes an event handler for InitSafetyData.
      /// </summary>
      event EventHandler<OnInitSafetyDataEventArgs> OnInitSafetyData;

      /// <summary>
      /// Is called after the creation of the file parameterdata and configurationfile
      /// </summary>
      event EventHandler<AllSoftPlcParameterFilesCreatedEventArgs> OnAllSoftPlcParameterFilesCreated;

      /// <summary>
      /// This event is raised if the refresh mechanism of the list with parameter set
      /// values should have changed.
      /// </summary>
      event EventHandler<RefreshParameterListEventArgs> OnRefreshParameterList;
   }
}
