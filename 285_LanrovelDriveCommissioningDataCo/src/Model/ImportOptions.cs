/*
 * Immutable holder for one import flag, set only in the constructor and exposed read-only.
 */
namespace Lanrovel.DriveCommissioningData.Contracts.Model
{
   public class ImportOptions
   {
      public bool ParameterizeMotorOnly { get; }

      public ImportOptions(bool parameterizeMotorOnly)
      {
         ParameterizeMotorOnly = parameterizeMotorOnly;
      }
   }
}
