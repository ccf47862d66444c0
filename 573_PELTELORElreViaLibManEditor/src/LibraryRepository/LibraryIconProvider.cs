/*
 * Picks an icon for each managed library from its source and signature verification state, and
 * hands icons out lazily. The provider makes one empty LazyIcon per display name, then a
 * background task computes each icon and completes its placeholder. Callers get the placeholder at
 * once and use GetOrLoading, which shows the unknown-type icon until the real one arrives. Dispose
 * stops the background loop; libraries not passed to the constructor get their icon computed on
 * the spot.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManEditor.LibManCtrl;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;

namespace PELTELOR.ElreVia.LibManEditor.LibraryRepository
{
    public sealed class LazyIcon
    {
        /// <summary>
        /// Null means the icon has not been computed yet.
        /// </summary>
        private Icon _icon = default;

        public LazyIcon()
        {

        }

        private LazyIcon(Icon icon)
        {
            // A completed icon is never null, so TryGet returning false only means "not computed
            // yet".
            _icon = icon ?? throw new ArgumentNullException(nameof(icon));
        }

        public static LazyIcon FromComplete(Icon icon)
        {
            return new LazyIcon(icon);
        }

        /// <summary>
        /// Called by the background task. A later call replaces the earlier icon.
        /// </summary>
        public void Complete(Icon icon)
        {
            _icon = icon ?? throw new ArgumentNullException(nameof(icon));
        }

        public bool TryGet(out Icon icon)
        {
            icon = _icon;
            return icon != null;
        }

        public Icon GetOrLoading()
        {
            return TryGet(out Icon icon) ? icon : LibraryIconProvider.ICON_UNKNOWN_LIBRARY_TYPE;
        }
    }

    public sealed class LibraryIconProvider : IDisposable
    {
        /// <summary>
        /// All icons are loaded once, when the type is first used.
        /// </summary>
        public static readonly Icon ICON_UNKNOWN_LIBRARY_TYPE = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryIconProvider), "PELTELOR.ElreVia.LibManEditor.Resources.TryToReload.ico");
        public static readonly Icon ICON_LIBRARY = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryIconProvider), "PELTELOR.ElreVia.LibManEditor.Resources.ManagedLibrary.ico");
        public static readonly Icon ICON_SOURCE_LIBRARY = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryIconProvider), "PELTELOR.ElreVia.LibManEditor.Resources.SourceLibrary.ico");
        public static readonly Icon ICON_SIGNED_LIBRARY = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryIconProvider), "PELTELOR.ElreVia.LibManEditor.Resources.SignedLibWithDeps.ico");
        public static readonly Icon ICON_SIGNED_LIB_LEGACY = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryIconProvider), "PELTELOR.ElreVia.LibManEditor.Resources.SignedLegacyLibrary.ico");
        public static readonly Icon ICON_TAMPERED_LIBRARY = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryIconProvider), "PELTELOR.ElreVia.LibManEditor.Resources.TamperedLibrary.ico");
        public static readonly Icon ICON_UNAVAILABLE_LIBRARY = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryIconProvider), "PELTELOR.ElreVia.LibManEditor.Resources.UnavailableLibrary.ico");

        private readonly LDictionary<string, LazyIcon> _htIcons;
        private readonly CancellationTokenSource _cts;

        public LibraryIconProvider(IManagedLibrary[] relevantLibraries)
        {
            // Every placeholder exists before the task starts, so the indexer in the loop finds
            // each display name.
            _htIcons = relevantLibraries.ToLDictionary(lib => lib.DisplayName, lib => new LazyIcon());


            _cts = new CancellationTokenSource();
            CancellationToken ct = _cts.Token;


            // The task is fire-and-forget and its result is discarded.
            _ = Task.Run(() =>
            {
                foreach(IManagedLibrary lib in relevantLibraries)
                {
                    Icon libIcon = DetermineLibraryIconSafe(lib);
                    _htIcons[lib.DisplayName].Complete(libIcon);

                    // Cancellation is checked only after a library's icon is completed. A cancel
                    // therefore stops the loop after the current library, and icons already
                    // completed stay.
                    if(ct.IsCancellationRequested)
                    {
                        return;
                    }
                }
            },
            ct);
        }

        public void Dispose()
        {
            // Placeholders not yet completed keep returning the fallback icon from GetOrLoading.
            _cts.Cancel();
        }

        public LazyIcon GetLibraryIcon(IManagedLibrary library)
        {
            if(_htIcons.TryGetValue(library.DisplayName, out LazyIcon icon))
            {
                return icon;
            }

            // This icon is not stored, so each call for an unknown library recomputes it.
            icon = LazyIcon.FromComplete(DetermineLibraryIconSafe(library));
            return icon;
        }

        /// <summary>
        /// Any exception from the check yields the unavailable-library icon.
        /// </summary>
        public static Icon DetermineLibraryIconSafe(IManagedLibrary library)
        {
            try
            {
                return DetermineLibraryIcon(library, out _);
            }
            catch
            {
                return ICON_UNAVAILABLE_LIBRARY;
            }
        }

        /// <summary>
        ///     Determines the icon of a library. Libraries supporting verification are
        ///     distinguished into:
        ///         - SignedWithCertificate,
        ///         - Tampered,
        ///         - SignedLegacy
        ///     All others get the plain library icon.
        /// </summary>
        public static Icon DetermineLibraryIcon(IManagedLibrary library)
        {
            return DetermineLibraryIcon(library, out _);
        }

        /// <summary>
        ///     Returns the plain library icon for an untrusted self signed certificate.
        /// </summary>
        public static Icon DetermineLibraryIcon(IManagedLibrary library, out LibraryState eLibraryState)
        {
            // The state stays Available unless the library is legacy-signed, signed with a
            // certificate, or fails verification.
            eLibraryState = LibraryState.Available;

            // Source libraries are checked before any verification.
            if (Common.IsSourceLibrary(library))
            {

                return ICON_SOURCE_LIBRARY;
            }

            // A library that is not IManagedLibrary9, or does not support verification, gets the
            // plain icon.
            if (!(library is IManagedLibrary9 libraryV9) || !libraryV9.SupportsVerification)
            {
                return ICON_LIBRARY;
            }

            if (libraryV9.IsVerified())
            {
                if (libraryV9.Certificate == null)
                {
                    eLibraryState = LibraryState.SignedLegacy;
                    return ICON_SIGNED_LIB_LEGACY;
                }

                if(APEnvironment.SecurityMgr.IsUntrustedSelfSignedCertificate(libraryV9.Certificate))
                {
                    return ICON_LIBRARY;
                }

                // A time-invalid signature, or an expired TSA certificate, also falls back to the
                // plain icon with state Available.
                if(libraryV9.HasVerificationState(ESignedLibraryVerificationStates.TimeInvalid) || Common.IsTSACertificateExpired(library as IManagedLibrary7))
                {
                    return ICON_LIBRARY;
                }

                eLibraryState = LibraryState.SignedWithCertificate;
                return ICON_SIGNED_LIBRARY;
            }
            else
            {
                // A library that supports verification but is not verified is shown as tampered.
                eLibraryState = LibraryState.Tampered;
                return ICON_TAMPERED_LIBRARY;
            }
        }
    }
}
