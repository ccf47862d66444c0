/*
 * Reports a library that could not be opened as an error message. At construction it copies the
 * library name, reason text, unavailability reason, project handle, object GUID and item id out of
 * an UnavailableLibrary. Text fills a localized resource string with the library name and reason.
 * Depending on the unavailability reason, DetailsHandler hands off to a download dialog launcher
 * or a placeholder updater taken from the environment, and it passes the message itself as handler
 * data. The placeholder description exposes the placeholder name for the unresolved-placeholder
 * case.
 */
using PELTELOR.ElreVia.Core.Messages;
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManObject
{
    public class CouldNotOpenLibraryMessage : IMessage3, IUnresolvedUnboundPlaceholderDescription
    {
        private readonly string _stLibrary;
        private readonly string _stReason;
        private readonly EUnavailableReason _eUnavailableReason;
        private readonly int _nProjectHandle;
        private readonly Guid _objectGuid;
        private readonly long _nItemId;

        /// <summary>
        /// Library and Reason must be non-null, otherwise ArgumentNullException is thrown before
        /// any field is set.
        /// </summary>
        internal CouldNotOpenLibraryMessage(UnavailableLibrary lib, IMessageCategory messageCategory)
        {
            if (lib.Library == null)
                throw new ArgumentNullException("lib.Library");
            if (lib.Reason == null)
                throw new ArgumentNullException("lib.Reason");

            _stLibrary = lib.Library;
            _stReason = lib.Reason;
            _eUnavailableReason = lib.EUnavailableReason;
            _nProjectHandle = lib.ProjectHandle;
            _objectGuid = lib.ObjectGuid;
            _nItemId = lib.ItemId;
        }

        #region IMessage Members

        public short Length { get { return 0; } }
        /// <summary>
        /// Position carries the library entry's item id rather than a text offset.
        /// </summary>
        public long Position { get { return _nItemId; } }
        public Severity Severity { get { return Severity.Error; } }
        public Guid ObjectGuid { get { return _objectGuid; } }
        public short PositionOffset { get { return 0; } }

        public string Text
        {
            get
            {
                return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CouldNotOpenLibrary"), _stLibrary, _stReason);
            }
        }

        #endregion

        #region IMessage3 Members

        public int ProjectHandle { get { return _nProjectHandle; } }

        public Color FontColor { get { return Color.Empty; } }

        /// <summary>
        /// Returns no handler when library download is not supported. NotInstalled uses the
        /// download dialog launcher and PlaceholderNotResolved uses the placeholder updater, and
        /// each yields null when the environment provides no such service. Every other reason gets
        /// no handler.
        /// </summary>
        public MessageDetailsHandler DetailsHandler { get
        {
            if (LibraryDownloadOptionsHelper.LibraryDownloadNotSupported)
                return null;
            if (EUnavailableReason.NotInstalled == _eUnavailableReason)
            {
                var launcher = APEnvironment.LibraryDownloadDialogLauncherOrNull;
                return launcher == null ? null : launcher.DetailsHandler;
            }
            else if (EUnavailableReason.PlaceholderNotResolved == _eUnavailableReason)
            {
                var updater = APEnvironment.UnresolvedUnboundPlaceholderUpdaterOrNull;
                return updater == null ? null : updater.DetailsHandler;
            }
            return null;
        } }
        public object DetailsHandlerData { get { return this; } }

        #endregion

        #region IUnresolvedUnboundPlaceholderDescription Members
        /// <summary>
        /// Valid only for PlaceholderNotResolved; any other reason throws NotSupportedException. A
        /// leading '#' is stripped, so '#MyLib' gives 'MyLib', while a name without it is returned
        /// unchanged.
        /// </summary>
        public string Placeholdername
        {
            get
            {
                if (EUnavailableReason.PlaceholderNotResolved == _eUnavailableReason)
                {
                    if (!string.IsNullOrEmpty(_stLibrary) && _stLibrary.StartsWith("#"))
                    {
                        return _stLibrary.Substring(1);
                    }
                    return _stLibrary;
                }
                throw new NotSupportedException();
            }
        }
        #endregion
    }
}
