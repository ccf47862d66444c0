namespace Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.SystemFacade
{
    /// <summary>
    /// What a project files download strategy reports to its transfer while it runs.
    /// </summary>
    public interface ILorlatixProjectsFilesTransferNotification
    {
        void NotifyProgress(int current, int max, string message);

        void NotifyError(object transferError);

        void NotifyMessage(string message, bool preventAutoClose = false);
    }
}
