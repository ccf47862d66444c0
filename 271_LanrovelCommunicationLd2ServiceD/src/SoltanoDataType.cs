using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    [SuppressMessage("Design", "CA1008:Enums sollten Nullwert aufweisen", Justification = "<Ausstehend>")]
    public enum SoltanoDataType : ushort
    {
        Empty = 0x0000,
        I2 = 0x0002,
        I4 = 0x0003,
        R4 = 0x0004,
        R8 = 0x0005,
        String = 0x0008,
        Bool = 0x000B,
        I1 = 0x0010,
        Ui1 = 0x0011,
        Ui2 = 0x0012,
        Ui4 = 0x0013,
        I8 = 0x0014,
        Ui8 = 0x0015,
        ByteArray = 0x2011
    }
}
