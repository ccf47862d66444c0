using Lanrovel.Engineering;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.DriveCommissioningData.Contracts.Model;
using Lanrovel.Model.Device;
using System.Collections.Generic;
using DcdDocument;

namespace Lanrovel.DriveCommissioningData.Contracts.Services
{
   /// <summary>
   /// Call order implied by the members: check ImportSupported and DeviceStatusAllowsImport for the
   /// device, check FormatSupported and Read the file, confirm IsCompatible, pick a motor via
   /// SearchMotor, then Import. FormatSupported returns bool? rather than bool, and its
   /// documentation names only null and true as results, so callers should test for null and not
   /// just for false. DeviceStatusAllowsImport reports through an IResult so a refusal can carry
   /// more than a plain false. SearchMotor and SearchEncoder return likely candidates that may hold
   /// several entries, so the caller chooses one; the chosen motor entry is what Import receives.
   /// SearchEncoder takes the type name string from the document, not the whole Dcd. Import returns
   /// nothing, so what was and was not imported is known only from the report passed in.
   /// </summary>
   [Service]
   public interface IDriveCommissioningDataService
   {
      /// <summary>Determine whether DriveCommissioningData import is supported for a given device</summary>
      /// <returns>true if import is supported, false if import is not supported</returns>
      /// <param name="device">Specifies the device which the result applies to</param>
      bool ImportSupported(IDevice device);

      /// <summary>Determine whether the device status allows DriveCommissioningData import</summary>
      /// <returns>Success if import is allowed, Fail if import is not allowed</returns>
      /// <param name="device">Specifies the device which the result applies to</param>
      IResult<bool> DeviceStatusAllowsImport(IDevice device);

      /// <summary>Check whether the DCD format is supported</summary>
      /// <returns>Null if format is unsupported, otherwise true</returns>
      /// <param name="filePath">Path to the DCD file</param>
      bool? FormatSupported(string filePath);

      /// <summary>Figure out whether the dcd at the given path is supported by the current implementation and if so return it</summary>
      /// <returns>The dcd at the location</returns>
      /// <param name="filePath">Path to the DCD file</param>
      /// <param name="readerOptions">Optional enricher that is to be invoked after the dcd is read from the file</param>
      DcdDocument.Dcd Read(string filePath, ReaderOptions readerOptions = null);

      /// <summary>Determine whether the given DCD data is compatible with the given device</summary>
      /// <returns>true if compatible, false if incompatible</returns>
      /// <param name="device">The target device</param>
      /// <param name="dcd">The DCD file</param>
      bool IsCompatible(IDevice device, DcdDocument.Dcd dcd);

      /// <summary>Search for a motor in motor selection dialog based on the information in a dcd</summary>
      /// <returns>List of motor description index entries describing Motors that are likely to match the information in the DCD</returns>
      /// <param name="dcd">The DCD </param>
      IList<IMotorDescriptionIndexEntry> SearchMotor(DcdDocument.Dcd dcd);

      /// <summary>Search for an encoder in encoder selection dialog based on the encoder type information in a dcd</summary>
      /// <returns>List of encoder descriptions describing Encoders that are likely to match the encoder type information in the DCD</returns>
      /// <param name="typeName">The encoder type as stored in the DCD document</param>
      IList<IEncoderDescription> SearchEncoder(string typeName);

      /// <summary>Import the data in the given dcd into a device</summary>
      /// <param name="device">The device to import the data into</param>
      /// <param name="dcd">The DCD contents</param>
      /// <param name="motorDescriptionIndexEntry">Motor description index entry for the motor type to import dcd data for</param>
      /// <param name="importOptions">Additional instructions for import</param>
      /// <param name="report">Object that the import operation can use to store a report on what has / has not been imported</param>
      void Import(IDevice device, DcdDocument.Dcd dcd, IMotorDescriptionIndexEntry motorDescriptionIndexEntry, ImportOptions importOptions, IRtfReport report);
   }
}
