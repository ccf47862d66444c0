/*
 * Type codes a browse reports for a symbol, stored as ushort. The values are implicit, from Bool =
 * 0 to Bit = 25, so reordering the members changes their numbers.
 */
namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.IecVarAccessBrowse
{
    public enum IecVarAccessBrowsingTypes : ushort
    {
        Bool,
        Sint,
        USint,
        Byte,
        Int,
        UInt,
        Word,
        DInt,
        UDInt,
        DWord,
        Real,
        LReal,
        Time,
        String,
        BitOrByte,
        Date,
        Tod,
        DT,
        Ref,
        Void,
        LInt,
        ULint,
        LTime,
        WString,
        LWord,
        Bit,
    }
}
