/*
 * Runs the consistency check of each managed library repository and reports what it finds. Results
 * the repository says to ignore only clear that repository's cache. Problems tied to a path go to
 * the message storage as entries that can be deleted. The rest are combined into one warning text.
 * The messages gathered by the last check are kept in a list. DeleteCorruptedLibraries deletes the
 * paths named in that list, so it only has work after CheckConsistencyOfAllRepositories has filled
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.IEC.FileSystem;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LibManObject.LibRepos;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
    internal class RepositoryConsistencyChecker : IRepositoryConsistencyChecker
    {
        internal RepositoryConsistencyChecker(LibraryRepositoryList repositories)
        {
            _repositories = repositories;
            _lstMessages = new List<ConsistenceCheckMessage>();
        }

        public IEnumerable<IMessage3> CheckConsistencyOfAllRepositories()
        {
            // Each run starts from an empty list, so it returns only this run's findings.
            _lstMessages.Clear();

            // Repositories that are not managed repositories are skipped.
            foreach (var repos in _repositories.OfType<AbstractManagedLibraryRepository>())
            {
                var consistencyCheckResult = repos.CheckConsistency();

                var errorMessages = consistencyCheckResult.Messages.Select(mp => mp.Message).ToArray();
                var consistencyResult = consistencyCheckResult.Result;

                if (AbstractFileBasedManagedLibraryRepository.IsConsistencyResultToIgnoreSilently(consistencyResult))
                {
                    repos.DeleteCache();
                }
                else if (EConsistencyResult.Consistent != consistencyResult && errorMessages?.Length > 0)
                {
                    // A message with a path names a library folder that can be deleted; the others
                    // can only be shown.
                    var deleteableCorruptLibraries = consistencyCheckResult.Messages.Where(mp => !string.IsNullOrEmpty(mp.Path));
                    var messagesOnlyToDisplay = consistencyCheckResult.Messages.Except(deleteableCorruptLibraries);

                    ReportCorruptLibrariesInMessageView(deleteableCorruptLibraries, repos);
                    DisplayConsistencyCheckWarningMessage(messagesOnlyToDisplay, repos);
                }
            }

            // The returned object is the live internal list, so a later check or delete changes
            // it.
            return _lstMessages;
        }

        public void DeleteCorruptedLibraries()
        {
            // Only messages with a provider path name a folder; header and footer lines are
            // skipped.
            foreach (var stVersionDirToDelete in _lstMessages.Where(msg => !string.IsNullOrEmpty(msg.MessageProvider?.Path)).Select(msg => msg.MessageProvider.Path))
            {
                try
                {
                    // Files are deleted first, then the folder, top level only.
                    foreach (var file in LongPathDirectory.GetFiles(stVersionDirToDelete, @"*", System.IO.SearchOption.TopDirectoryOnly))
                    {
                        LongPathFile.Delete(file, false, false);
                    }
                    LongPathDirectory.Delete(stVersionDirToDelete, false, false, false, false);
                }
                catch
                {
                    // try again next time...
                }
            }

            ((IMessageStorage3)APEnvironment.MessageStorage).RemoveMessages(LibManObjectMessageCategory.Singleton, msg => msg is ConsistenceCheckMessage);
            // The matching entries in the message storage are removed too, so the view and the
            // list stay the same.
            _lstMessages.Clear();
        }

        /// <summary>
        /// Each message goes both to the shared message storage and to the local list used for
        /// deletion.
        /// </summary>
        private void AddMessage(ConsistenceCheckMessage msg)
        {
            APEnvironment.MessageStorage.AddMessage(LibManObjectMessageCategory.Singleton, msg);
            _lstMessages.Add(msg);
        }

        private void ReportCorruptLibrariesInMessageView(IEnumerable<MessageProvider> messagesOfDeleteableCorruptLibraries, AbstractManagedLibraryRepository repos)
        {
            if (!messagesOfDeleteableCorruptLibraries.Any())
            {
                return;
            }

            // Error header, one information line per corrupt library linking back to this checker,
            // then an error footer.
            AddMessage(
                new ConsistenceCheckMessage
                {
                    Text = string.Format(Strings.ConsistencyCheckFailed1, repos.Name, repos.RootFolder),
                    Severity = Severity.Error
                });

            foreach (var messageProvider in messagesOfDeleteableCorruptLibraries)
            {
                AddMessage(
                    new ConsistenceCheckMessage
                    {
                        Text = messageProvider.Message,
                        Severity = Severity.Information,
                        MessageProvider = messageProvider,
                        RepositoryConsistencyChecker = this,
                    });
            }

            AddMessage(
                new ConsistenceCheckMessage
                {
                    Text = Strings.ConsistencyCheckFailed2,
                    Severity = Severity.Error
                });
        }

        /// <summary>
        /// The text has a header and a blank line, then up to 10 bullet lines, then the footer. For
        /// example, 12 messages give 10 bullets followed by a "&lt;...&gt;" line.
        /// </summary>
        private string BuildConsistencyCheckWarningMessage(AbstractManagedLibraryRepository repos, MessageProvider[] messageProviders)
        {
            var stFirstLine = string.Format(Strings.ConsistencyCheckFailed1, repos.Name, repos.RootFolder);
            var stLastLine = Strings.ConsistencyCheckFailed2;
            var builder = new LStringBuilder();
            builder.Append(stFirstLine);
            builder.Append(System.Environment.NewLine);
            builder.Append(System.Environment.NewLine);

            for (int i = 0; i < System.Math.Min(messageProviders.Length, 10); i++)
            {
                builder.Append("• ");
                builder.Append(messageProviders[i].Message);
                builder.Append(System.Environment.NewLine);
            }
            if (messageProviders.Length > 10)
            {
                builder.Append("<...>");
                builder.Append(System.Environment.NewLine);
            }

            builder.Append(System.Environment.NewLine);
            builder.Append(stLastLine);
            return builder.ToString();
        }

        private void DisplayConsistencyCheckWarningMessage(IEnumerable<MessageProvider> messagesOnlyToDisplay, AbstractManagedLibraryRepository repos)
        {
            if (!messagesOnlyToDisplay.Any())
            {
                return;
            }

            var stMessage = BuildConsistencyCheckWarningMessage(repos, messagesOnlyToDisplay.ToArray());

            DisplayConsistencyCheckWarningMessage(stMessage);
        }

        private void DisplayConsistencyCheckWarningMessage(string stMessage)
        {
            // When the engine has no frame, no warning is shown.
            if (APEnvironment.Engine.Frame == null)
            {
                return;
            }

            APEnvironment.MessageService.Warning(stMessage, @"ConsistencyCheckFailed");
        }

        /// <summary>
        /// Source of the repositories to check; only managed repositories are used.
        /// </summary>
        private readonly LibraryRepositoryList _repositories;
        private readonly List<ConsistenceCheckMessage> _lstMessages;
    }
}
