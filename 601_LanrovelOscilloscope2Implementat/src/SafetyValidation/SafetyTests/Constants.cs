namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    /// <summary>
    /// Bit numbers and the status parameter 0x2870 that the SS1, SS2 and SSE tests read their hint LEDs from.
    /// </summary>
    internal static class Constants
    {
        public const int Bit0 = 0;
        public const int Bit18 = 18;
        public const int Bit23 = 23;
        public const int Bit31 = 31;
        public const int BitValue1 = 1;
        public const int IndexForSubindex1 = 1;
        public const int IndexForSubindex2 = 2;
        public const int ParameterNumberFor2870 = 0x2870;
        public const string ParameterId2870Sub1 = "0x2870:001";
        public const string ParameterId2870Sub2 = "0x2870:002";
    }

    /// <summary>
    /// The bus control bits the SS1, SS2 and SSE tests switch.
    /// </summary>
    internal static class SSControlBit
    {
        public const int SBusBit1 = 1;
        public const int SBusBit2 = 2;
        public const int SBusBit23 = 23;
    }
}
