namespace Lanrovel.Safety.DeviceFunctions
{
    /// <summary>
    /// Command numbers of the confirmation procedures: the sub index of the command parameter
    /// 0x2110 (MCSafety, ParameterMode2ConfirmationControl) that starts each one.
    /// </summary>
    public static class VerificationCommand
    {
        public const int SAConfirmation = 12;

        public const int ParametersetRelease = 13;

        public const int ResetErrorAcknowledge = 16;

        public const int SETAXConfirmation = 18;
    }
}
