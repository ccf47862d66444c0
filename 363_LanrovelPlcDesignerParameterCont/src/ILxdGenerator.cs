using PELTELOR.ElreVia.DeviceObject;
using DescriptionDataFunctions.i900.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using System;
using System.Collections.Generic;
using System.IO;

namespace Lanrovel.PlcDesigner.Parameter.Contracts
{

   /// <summary>
   /// Builds the lxd description file and lets other parts join in through events.
   /// </summary>
   public interface ILxdGenerator
   {
      /// <summary>
      /// Occurs when the editor is closed.
      /// </summary>
      event EventHandler<EventArgs> OnClearAll;

      /// <summary>
      /// Clears all parameter lists that are put into the lxd file.
      /// After one plc device is put into the lxd file, all lists are cleared.
      /// </summary>
      void ClearAll();

      /// <summary>
      /// Occurs when the lxdGenerator do the DeviceCompiler.LoadAdditionalFiles();
      /// </summary>    
      event EventHandler<LxdGeneratorAddToLxdEventArgs> OnAddToLxdApplication;
      /// <summary>
      /// Occurs when the lxdGenerator do the ControllerDevice.Create();
      /// </summary>  
      event EventHandler<LxdGeneratorCreateEventArgs> OnCreate;
      /// <summary>
      /// Raised so handlers can add default values to the list in the event data.
      /// </summary>
      event EventHandler<LxdGeneratorAddTaDefaultsEventArgs> OnAddTaDefaults;

      /// <summary>
      /// Prepares the temporary folder where the file names (include the directory path) can be temporary stored.
      /// </summary>
      /// <returns>Returns the temp file directory.</returns>
      DirectoryInfo PrepareTempFolder();

      /// <summary>
      /// Deletes the temporary folder.
      /// </summary>
      /// <param name="tempDirectory">Directory to delete.</param>
      void DeleteTempFolder(DirectoryInfo tempDirectory);

      /// <summary>
      /// Retrieves a list which contains the slave ldp file data.
      /// Includes also the ChildObject.
      /// </summary>
      /// <param name="devicePlc">Devobj of the PLC or MC.</param>
      /// <returns>Returns the list with slave ldp data.</returns>
      IList<SlaveLdpData> GetSlaveLdpList(IDeviceObject devicePlc);

      /// <summary>
      /// Gets the full file path of the lxd schema file.
      /// </summary>
      /// <returns>The Absolute path to the schema file on success, otherwise null.</returns>
      FileInfo GetLxdSchemaPath();

      /// <summary>
      /// Gets the full file path of the base ldp file.
      /// </summary>
      /// <param name="guidPlcDevice">GUID of the plc.</param>
      /// <returns>The Absolute path to the ldp file on success, otherwise null.</returns>
      FileInfo GetBaseLdpFile(Guid guidPlcDevice);

      /// <summary>
      /// Creates a log description.
      /// </summary>        
      /// <param name="logExtension">Log file extension which should be used for logging.</param>
      /// <returns>Descriptiondatafunction for logging.</returns>
      IDescriptionDataFunctionsLog CreateLogDescription(string logExtension);
   }
}
