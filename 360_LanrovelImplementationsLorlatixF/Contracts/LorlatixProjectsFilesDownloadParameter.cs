/*
 * Carries the inputs of a project files download apart from the archive file itself. Each of the
 * three constructors belongs to one way of communication. A constructor sets DownloadCommunication
 * together with only the properties that way uses. The properties it leaves out keep their
 * defaults of null, 0 or false, so a reader should branch on DownloadCommunication first.
 */
using Lanrovel.Engineering.ApplicationData.Contracts.Model;

namespace Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Model
{
    /// <summary>
    /// What a project files download needs besides the files; the constructor used sets the way of communication.
    /// </summary>
    public interface ILorlatixProjectsFilesDownloadParameter
    {
        NonBusServerCommunication DownloadCommunication { get; }

        uint ApplicationNumber { get; }

        string Busserver { get; }

        string UserName { get; }

        string Password { get; }

        bool BackupData { get; }

        IDataContentDescription ContentDescription { get; }

        string StorePath { get; }
    }

    public class LorlatixProjectsFilesDownloadParameter : ILorlatixProjectsFilesDownloadParameter
    {
        /// <summary>
        /// Application number way: every string property stays null, BackupData false and
        /// ContentDescription null.
        /// </summary>
        public LorlatixProjectsFilesDownloadParameter(uint applicationNumber)
        {
            this.DownloadCommunication = NonBusServerCommunication.ApplicationNumber;
            this.ApplicationNumber = applicationNumber;
        }

        /// <summary>
        /// Bus server login way: StorePath stays null and ApplicationNumber 0.
        /// </summary>
        public LorlatixProjectsFilesDownloadParameter(string busserver, string userName, string password, bool backupData, IDataContentDescription contentDescription)
        {
            this.DownloadCommunication = NonBusServerCommunication.BusserverLogin;
            this.Busserver = busserver;
            this.UserName = userName;
            this.Password = password;
            this.BackupData = backupData;
            this.ContentDescription = contentDescription;
        }

        /// <summary>
        /// Direct CAN way: UserName, Password and ContentDescription stay null, BackupData false
        /// and ApplicationNumber 0.
        /// </summary>
        public LorlatixProjectsFilesDownloadParameter(string busserver, string storePath)
        {
            this.DownloadCommunication = NonBusServerCommunication.DirectCan;
            this.Busserver = busserver;
            this.StorePath = storePath;
        }

        /// <summary>
        /// Get-only auto properties are assigned only in the constructors, so an instance cannot
        /// change after creation.
        /// </summary>
        public NonBusServerCommunication DownloadCommunication { get; }

        public uint ApplicationNumber { get; }

        public string Busserver { get; }

        public string UserName { get; }

        public string Password { get; }

        public bool BackupData { get; }

        public IDataContentDescription ContentDescription { get; }

        public string StorePath { get; }
    }
}
