/*
 * Classifies driver data types for block handling: FitsIntoBlock returns true for the Int8, Int16
 * and Int32 types, their array forms and the unknown type, and false for every other value.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.AdsEtherCat
{
    using Lanrovel.Communication.Ld2.Service.Driver.Contracts;

    /// <summary>
    /// Provides extension methods for driver data types.
    /// </summary>
    public static class Extensions
    {
        public static bool FitsIntoBlock(this SoltanoDataType dataType)
        {
            // Any value not named here falls to the discard arm and returns false.
            return dataType switch
            {
                SoltanoDataType.TypeInt8 or SoltanoDataType.TypeInt16 or SoltanoDataType.TypeInt32 or SoltanoDataType.TypeArrayInt8 or SoltanoDataType.TypeArrayInt16 or SoltanoDataType.TypeArrayInt32 or SoltanoDataType.TypeUnknown => true,
                _ => false
            };
        }

    }
}
