/*
 * Describes a library that could not be made available: its name, the exception message and a
 * reason category derived from the exception type, tied to a project, an object and an item.
 */
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    internal class UnavailableLibrary
    {
        public string DisplayName { get; } = string.Empty;
        private readonly Guid _objectGuid;

        /// <summary>
        /// ex must not be null, since its message is read. DisplayName is only filled for
        /// not-installed libraries and stays empty otherwise.
        /// </summary>
        public UnavailableLibrary(string stLibrary, Exception ex, int nProjectHandle, Guid objectGuid, long nItemId)
        {
            Library = stLibrary;
            Reason = ex.Message;
            EUnavailableReason = DeriveReasonFromException(ex);
            ProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            ItemId = nItemId;

            if (ex is ManagedLibraryNotInstalledException myex)
                DisplayName = myex.Library;
        }

        /// <summary>
        /// Exception types other than the three listed map to Undefined.
        /// </summary>
        internal static EUnavailableReason DeriveReasonFromException(Exception ex)
        {
            if (ex is ManagedLibraryNotInstalledException)
                return EUnavailableReason.NotInstalled;
            else if (ex is ManagedLibraryIncompletelyLoadedException)
                return EUnavailableReason.Incomplete;
            else if (ex is PlaceholderLibraryNotResolvedException)
                return EUnavailableReason.PlaceholderNotResolved;

            return EUnavailableReason.Undefined;
        }

        public string Library { get; }
        public string Reason { get; }
        internal EUnavailableReason EUnavailableReason { get; }

        public int ProjectHandle { get; }
        public Guid ObjectGuid { get { return _objectGuid;} }
        public long ItemId { get; }

        /// <summary>
        /// Equality and hash use only the project handle, object Guid and item id, so two records
        /// for the same item with different messages are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as UnavailableLibrary;
            if (other == null)
                return false;

            return ProjectHandle == other.ProjectHandle && _objectGuid == other.ObjectGuid && ItemId == other.ItemId;
        }

        public override int GetHashCode()
        {
            return ProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode() ^ ItemId.GetHashCode();
        }
    }
}
