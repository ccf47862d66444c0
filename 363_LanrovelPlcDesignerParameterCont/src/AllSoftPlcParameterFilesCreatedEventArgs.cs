using System;

namespace Lanrovel.PlcDesigner.Parameter.Contracts
{
    /// <summary>
    /// Event data raised once the parameter files for one MD/MC device exist; both values are set
    /// only in the constructor, so handlers read but cannot change them.
    /// </summary>
    public class AllSoftPlcParameterFilesCreatedEventArgs : EventArgs
   {
      /// <summary>
      /// Constructor of <see cref="AllSoftPlcParameterFilesCreatedEventArgs"/>
      /// </summary>
      /// <param name="guidPlcDevice">Guid of the MD/MC device to which the parameter files are linked.</param>
      /// <param name="fullLpkFileName">Contains the full path name to the .lpk file.</param>
      public AllSoftPlcParameterFilesCreatedEventArgs(Guid guidPlcDevice, string fullLpkFileName)
      {
         // Stored as given; an empty Guid or null path is not rejected here.
         this.GuidPlcDevice = guidPlcDevice;
         this.FullLpkFileName = fullLpkFileName;
      }

      /// <summary>
      /// Gets the guid of the MD/MC device to which the parameter files are linked. 
      /// </summary>
      public Guid GuidPlcDevice { get; private set; }

      /// <summary>
      /// Gets the full path name to the .lpk file
      /// </summary>
      public string FullLpkFileName { get; private set; }      
   }
}
