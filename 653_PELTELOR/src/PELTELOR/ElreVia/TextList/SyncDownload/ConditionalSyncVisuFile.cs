/*
 * Decides whether a visualization file should be transferred by comparing checksums and asking the
 * user. The factory keeps a prompt text and gives it to each ConditionalSyncVisuFile it creates.
 * When the checksum of the local file differs from the target's, the file asks the user with that
 * text before it is transferred.
 */
namespace PELTELOR.ElreVia.TextList.SyncDownload
{
    using System;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>Contains values and methods to initialize a conditional visual sync file.</summary>
    /// <remarks>Conditional visu sync files prompt before transferring a file whose checksum differs from the one on the target.</remarks>
    internal class ConditionalSyncVisuFileFactory : ISyncOnlineFileFactory
    {
        /// <summary>
        /// Prompt text shown to the user. It is passed unchanged to every file this factory
        /// creates.
        /// </summary>
        private readonly string _promptText;

        internal ConditionalSyncVisuFileFactory(string stPromptText)
        {
            this._promptText = stPromptText;
        }

        /// <summary>
        /// Builds the file object that checks checksums and prompts, adding the stored prompt text
        /// to the arguments.
        /// </summary>
        public ISyncOnlineFile CreateSyncOnlineFile(ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication, Version version, string stTargetFilename, string stLocalFilename)
        {
            return new ConditionalSyncVisuFile(_promptText, provider, gdDevice, gdApplication, version, stTargetFilename, stLocalFilename);
        }
    }

    internal class ConditionalSyncVisuFile : SyncVisuFile, IConditionalSyncConlineFile
    {
        /// <summary>
        /// Question shown when the checksums differ; it is fixed when the object is constructed.
        /// </summary>
        private readonly string _promptText;

        internal ConditionalSyncVisuFile(string stPromptText, ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication, Version version, string stTargetFilename, string stLocalFilename)
            : base(provider, gdDevice, gdApplication, version, stTargetFilename, stLocalFilename)
        {
            this._promptText = stPromptText;
        }

        /// <summary>
        /// Computes the checksum of the local file and compares it with info.CRCCheckSum. If they
        /// are equal it returns false without prompting; otherwise the user's Yes/No answer
        /// decides.
        /// </summary>
        public bool IsToDownload(IFileContentInfo info)
        {
            IFileContentService fcs = APEnvironment.CreateFileContentService();
            uint uiCrc;
            // The path comes from Tag, read as a string. The stream is disposed before the
            // comparison, so the file is not held open while the prompt is shown.
            using (AuthFileStream st = new AuthFileStream(this.Tag as string, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                uiCrc = fcs.CalculateChecksum(st);
            }

            if (info.CRCCheckSum == uiCrc)
            {
                return false;
            }

            return this.Prompt(this._promptText);
        }

        private bool Prompt(string stPromptText)
        {
            // Yes is passed as the default result, and only a Yes answer returns true.
            if (APEnvironment.MessageService.Prompt(stPromptText, PromptChoice.YesNo, PromptResult.Yes, "VisualObject_VisuUserMgmt_DownloadUser_Hint_Prompt", Array.Empty<object>()) == PromptResult.Yes)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
