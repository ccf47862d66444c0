namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    /// <summary>
    /// The values are explicit; keep them fixed so stored numbers keep their meaning.
    /// </summary>
    public enum CheckType
    {
        None = 0, StringEqual = 1, IntEqual = 2, BitAnd = 3, Contains = 4,
        NotBitAnd = 5,

        // Names the firmware implementation (508) uses.
        NotChecked = None,
        IgnoreErrors = 6,
        ReadBootStatus = 7,

        // Names the firmware loader (604) uses.
        StringEquals = StringEqual,
        IntEquals = IntEqual,
        BitSet = BitAnd,
        BitCleared = NotBitAnd,
        StringContains = Contains
    }

}
