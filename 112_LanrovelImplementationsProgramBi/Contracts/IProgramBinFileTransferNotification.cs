namespace Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.SystemFacade
{
    /// <summary>
    /// What a program bin file download strategy reports to its transfer while it runs.
    /// </summary>
    public interface IProgramBinFileTransferNotification
    {
        void NotifyProgress(int current, int max, string message);

        void NotifyError(object transferError);
    }
}
