/*
 * Two long constants, one apart, giving position values for a signature and for a variable that
 * are not available.
 */
namespace PELTELOR.ElreVia.SymbolConfigObject
{
    internal static class PositionConstants
    {
        public const long NotAvailableSignature = 281474976710400L;
        public const long NotAvailableVariable = 281474976710401L;
    }
}
