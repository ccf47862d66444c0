/*
 * Rewrites browsed symbol descriptions into a form the data model can use. Symbols with no access
 * rights become read-write. Void-typed symbols whose type name is an explicit-length string become
 * plain String or WString. Void-typed DATE_AND_TIME and TIME_OF_DAY become DT and Tod. Process
 * returns a new array of the same length and order; changed entries are clones, and the slots of
 * the input array are not reassigned.
 */
using PELTELOR.ElreVia.DataSourcesProviderSymbolic.IecVarAccessBrowse;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.DataModel
{
        public class SimV3WorkaroundProcessor
    {
        private IecVarAccessBrowsingSymbolInfo[] _symbols;

        public SimV3WorkaroundProcessor( IecVarAccessBrowsingSymbolInfo[] orgSymbols)
        {
            _symbols = orgSymbols;
        }

        public IecVarAccessBrowsingSymbolInfo[] Process()
        {
            IecVarAccessBrowsingSymbolInfo[] result = new IecVarAccessBrowsingSymbolInfo[_symbols.Length];

            for (int i = 0; i < _symbols.Length; i++)
            {
                IecVarAccessBrowsingSymbolInfo current = _symbols[i];

                // Each fix-up takes the symbol by ref and may swap it for a clone. The string
                // check runs before the date checks and all of them act only on Void, so a symbol
                // is changed by at most one of them.
                AccessRights(ref current);

                ExplicitLengthStrings(ref current);

                DateAndTimeTimeOfDay(ref current);

                result[i] = current;
            }

            return result;
        }

        private void DateAndTimeTimeOfDay(ref IecVarAccessBrowsingSymbolInfo current)
        {
                                                if (current.Type == IecVarAccessBrowsingTypes.Void)
            {
                if (current.TypeName == "DATE_AND_TIME")
                {
                    // Only the type code changes; the name DATE_AND_TIME is kept.
                    current = current.CloneWithReplacedTypeAndTypeName(IecVarAccessBrowsingTypes.DT, current.TypeName);
                }
                if (current.TypeName == "TIME_OF_DAY")
                {
                    current = current.CloneWithReplacedTypeAndTypeName(IecVarAccessBrowsingTypes.Tod, current.TypeName);
                }
            }
        }

        private void ExplicitLengthStrings(ref IecVarAccessBrowsingSymbolInfo current)
        {
                                    if (current.Type == IecVarAccessBrowsingTypes.Void)
            {
                // Example: a Void symbol named STRING(80) becomes String with the name STRING, so
                // the length is dropped from the name; TypeName must be non-null for Void symbols
                // here.
                if (current.TypeName.StartsWith("STRING("))
                {
                    current = current.CloneWithReplacedTypeAndTypeName(IecVarAccessBrowsingTypes.String, "STRING");
                }
                else if (current.TypeName.StartsWith("WSTRING("))
                {
                    current = current.CloneWithReplacedTypeAndTypeName(IecVarAccessBrowsingTypes.WString, "WSTRING");
                }
            }
        }

        private void AccessRights(ref IecVarAccessBrowsingSymbolInfo sym)
        {
                        // Only None (0) is widened to ReadWrite (0x03); Read (0x01) or Write
                        // (0x02) alone are left as reported.
                        if (sym.Access == IecVarAccessAccessType.None)
            {
                sym = sym.CloneWithReplacedAccess(IecVarAccessAccessType.ReadWrite);
            }
        }
    }
}
