/*
 * Builds LibraryInfo records for library manager items and their dependencies, recursively, into a
 * shared LibraryInfoTable. For each item, CollectLibraryInfos tries to load it, reuses a cached
 * record if one exists, and otherwise resolves the effective managed library. From that library it
 * derives display name, state, node text and version, then recurses into the item's dependencies.
 * Error and unsigned flags travel upward through a fresh LibManItemLibraryInfos for each level. A
 * static flag keeps the repository-unavailable error from being shown more than once, and
 * ProcessTrustedCertificate separately hands a certificate and the item's library to
 * Common.ResetExpiredFlag.
 */
#region Using directives
using PELTELOR.ElreVia.LibManObject;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using System;
#endregion

namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
    static class LibraryTreeModelsProcessingLogic
    {
        /// <summary>
        /// This flag is shared by every call. It is set once a repository-unavailable error has
        /// been shown, and nothing in this class clears it.
        /// </summary>
        static bool LibraryRepositoryNotAvailableMessageDisplayed { get; set; }

        internal static void ProcessTrustedCertificate(X509Certificate2 cert, ILibManItem item)
        {
            // A null certificate ends the call. A known certificate with an unrecognized item kind
            // still reaches ResetExpiredFlag, with a null library.
            if (cert == null) return;

            // IManagedLibManItem2 is tested first, so an item that is also a placeholder uses
            // ManagedLibrary, not EffectiveResolution.
            var mlib = item is IManagedLibManItem2 imli2
                  ? imli2.ManagedLibrary
                : item is IPlaceholderLibManItem imrm
                  ? imrm.EffectiveResolution
                : null;

                Common.ResetExpiredFlag(cert, mlib);
        }

        /// <summary>
        /// Get library infos of the dependencies of the specified library manager item.
        /// </summary>
        /// <param name="ctx">
        /// The library resolution context to consider.
        /// </param>
        /// <param name="items">
        /// The library manager items whose dependencies library infos are queried.
        /// </param>
        /// <param name="linfotable">
        /// Structure holding the library infos.
        /// </param>
        /// <param name="lmiLibraryInfos">
        /// Additional library infos.
        /// </param>
        /// <param name="isInPool">
        /// Indicates whether the library dependency model is in the pool or not
        /// (dependency model in the pool is the library finder consumer model).
        /// </param>
        /// <returns>
        /// "false" if <paramref name="items"/> is "null",
        /// "true" otherwise.
        /// </returns>
        internal static bool CollectLibraryInfos(ILibraryResolutionContext ctx, IEnumerable<ILibManItem> items,
                                                 LibraryInfoTable linfotable,
                                                 LibManItemLibraryInfos lmiLibraryInfos, bool isInPool)
        {
            // Becomes true on the first item, so an empty sequence returns false, just as null
            // does. The recursive call uses this result to fill HasChildren.
            bool hasChildren = false;

            if (items == null) return false;

            bool atLeastOneLibUnsigned = false;

            foreach (var lmi in items)
            {
                hasChildren = true;

                // Loading is attempted before the cache lookup. A cached item that fails to load
                // can therefore still raise an error message.
                bool bLoaded = AssertLoaded(ctx, lmi);

                // The same library may occur in multiple nodes of the tree structure.
                // If already all library information have been collected for this library,
                // simply return its information. In this case it must also be determined,
                // whether any of the library's dependencies is unsigned.
                if (linfotable.ContainsInfoOfItem(lmi))
                {
                    // For a cached item, only its stored unsigned-dependency flag is merged. The
                    // error flag of lmiLibraryInfos is not touched for it.
                    atLeastOneLibUnsigned |= linfotable.GetLibraryInfoOfItem(lmi).AtLeastOneUnsignedDependency;
                    continue;
                }

                // An item that could not be loaded gets an Unavailable record under its
                // item-derived name. It is not recursed into, and no error state or error flag is
                // set for it.
                if (!bLoaded)
                {
                    string s2 = GetLibraryDisplayName(lmi, null);
                    var libinfo = new LibraryInfo(s2, LibraryState.Unavailable, s2, string.Empty, null, false, isInPool);
                    linfotable.AddInfoOfItem(lmi, libinfo);
                    continue;
                }

                IManagedLibrary loadedLibrary;
                IDictionary<Guid, string> resolutionByDevice;
                bool explicitlyRedirected;
                GetEffectiveManagedLibrary(ctx, lmi, out loadedLibrary, out resolutionByDevice,
                                           out explicitlyRedirected);

                string s4 = GetLibraryDisplayName(lmi, loadedLibrary);
                var eState = GetLibraryState(lmi, loadedLibrary);
                string s5 = GetLibraryNodeText(lmi, resolutionByDevice);
                string s6 = loadedLibrary != null ? loadedLibrary.Version.ToString() : string.Empty;

                var libInfo = new LibraryInfo(s4, eState, s5, s6, resolutionByDevice, explicitlyRedirected, isInPool);
                // The record is stored before recursing into dependencies. If a dependency chain
                // leads back to this item, the cache check above catches it, so the recursion does
                // not repeat endlessly.
                linfotable.AddInfoOfItem(lmi, libInfo);

                // Each dependency level gets its own aggregator. After the recursion it also
                // receives this item's own flags from DetermineLibraryErrorState, and they then
                // flow into the caller's flags below.
                var innerLibraryInfos = new LibManItemLibraryInfos();
                var arDeps = lmi.GetDependencies(ctx);
                bool hasChildrenFromRecursion = CollectLibraryInfos(ctx, arDeps, linfotable, innerLibraryInfos, isInPool);
                // Example: item A is Available and has one dependency B that is
                // SignedWithCertificate. The recursion leaves inner.AtLeastOneUnsigned false. This
                // call then sets it true because A itself is not certificate-signed, so A's
                // AtLeastOneUnsignedDependency becomes true.
                libInfo.ErrorState = DetermineLibraryErrorState(eState, innerLibraryInfos, lmi);

                // determine error condition for dependencies
                lmiLibraryInfos.AtLeastOneHasErrors |= innerLibraryInfos.AtLeastOneHasErrors;
                // determine dependency state of the library for additional information
                atLeastOneLibUnsigned |= innerLibraryInfos.AtLeastOneUnsigned;
                // set additional library information
                libInfo.AtLeastOneUnsignedDependency = innerLibraryInfos.AtLeastOneUnsigned;
                libInfo.HasChildren = hasChildrenFromRecursion;
            }

            // This is a plain assignment, not an OR. Any earlier value in the passed object is
            // replaced, while AtLeastOneHasErrors is only ever raised to true.
            lmiLibraryInfos.AtLeastOneUnsigned = atLeastOneLibUnsigned;
            return hasChildren;
        }

        /// <summary>
        /// Maps a library's own state to an error state. It reads the dependency error flag and may
        /// set the error and unsigned flags on the same aggregator.
        /// </summary>
        private static LibraryErrorState DetermineLibraryErrorState(LibraryState state,
            LibManItemLibraryInfos lmiLibraryInfos, ILibManItem lmi)
        {
            switch (state)
            {
                // The default case covers every state not listed, such as Unlicensed. It counts as
                // an error.
                default:
                    lmiLibraryInfos.AtLeastOneHasErrors = true;
                    return LibraryErrorState.Error;

                case LibraryState.Unknown:
                case LibraryState.Available:
                case LibraryState.UnavailableOptional:
                case LibraryState.UnavailableNotRequired:
                case LibraryState.SignedLegacy:
                case LibraryState.SignedWithCertificate:
                    var eState = lmiLibraryInfos.AtLeastOneHasErrors
                        ? LibraryErrorState.DependencyError
                        : LibraryErrorState.NoError;

                    // An optional placeholder with a non-empty ResolutionInfo is shown as Error,
                    // but the aggregate error flag is not raised for it.
                    if (LibraryState.UnavailableOptional == state && lmi is IPlaceholderLibManItem4 pimrm4
                        && !string.IsNullOrEmpty(pimrm4.ResolutionInfo))
                        eState = LibraryErrorState.Error;

                    // Every state in this group except SignedWithCertificate, including Unknown
                    // and the unavailable variants, counts as unsigned.
                    if (state != LibraryState.SignedWithCertificate)
                        // marker to display icon in node
                        lmiLibraryInfos.AtLeastOneUnsigned = true;

                    return eState;

                case LibraryState.Unavailable:
                    lmiLibraryInfos.AtLeastOneHasErrors = true;
                    return LibraryErrorState.Error;

                // Tampered sets the unsigned marker but not the error flag. The node reports its
                // own Tampered state.
                case LibraryState.Tampered:
                    lmiLibraryInfos.AtLeastOneUnsigned = true;
                    return LibraryErrorState.Tampered;
            }
        }

        /// <summary>
        /// Only LibManException is caught and reported. Any other exception from TryLoad propagates
        /// to the caller of CollectLibraryInfos.
        /// </summary>
        private static bool AssertLoaded(ILibraryResolutionContext ctx, ILibManItem lmi)
        {
            try
            {
                lmi.TryLoad(ctx);
                return true;
            }
            catch (LibManException libManEx)
            {
                HandleLibManException(libManEx);
                return false;
            }
        }

        private static void HandleLibManException(LibManException libManEx)
        {
            // Errors with other reasons are always shown. A repository-unavailable error is shown
            // only until the first one has been displayed.
            if (ELibManExceptionReason.RepositoryServiceOrLocationNotAvailable == libManEx.Reason
                && LibraryRepositoryNotAvailableMessageDisplayed)
                return;

            APEnvironment.MessageService.Error(libManEx.Message, "AssertLoadedFailed");
            // The flag becomes true only when the displayed error had the repository-unavailable
            // reason. Once true, it stays true.
            if (!LibraryRepositoryNotAvailableMessageDisplayed)
                LibraryRepositoryNotAvailableMessageDisplayed
                    = ELibManExceptionReason.RepositoryServiceOrLocationNotAvailable == libManEx.Reason;
        }

        /// <summary>
        /// The outputs start as null, null and false, and only placeholder items can change the
        /// last two. IManagedLibManItem2 is checked before IManagedLibManItem, so an item that
        /// implements both is resolved through the context-aware GetManagedLibrary(ctx).
        /// </summary>
        private static void GetEffectiveManagedLibrary(ILibraryResolutionContext ctx, ILibManItem lmi,
                                                       out IManagedLibrary managedLibrary,
                                                       out IDictionary<Guid, string> resolutionByDevice,
                                                       out bool explicitlyRedirected)
        {
            managedLibrary = null;
            resolutionByDevice = null;
            explicitlyRedirected = false;

            if (lmi is IManagedLibManItem2 imli2)
            {
                managedLibrary = imli2.GetManagedLibrary(ctx);
                return;
            }

            if (lmi is IManagedLibManItem imli)
            {
                managedLibrary = imli.ManagedLibrary;
                return;
            }

            if (!(lmi is IPlaceholderLibManItem imrm)) return;

            explicitlyRedirected = lmi is IPlaceholderLibManItem4 imrm4 && imrm4.RedirectedResolution;
            managedLibrary = imrm.EffectiveResolution;
            // Only IPlaceholderLibManItem5 supplies a per-device resolution map. Other
            // placeholders leave it null.
            if (lmi is IPlaceholderLibManItem5 imrm5)
            {
                resolutionByDevice = imrm5.GetDeviceResolutions(ctx);
                UnresolvedByDeviceIsResolvedByPoolRedirection(managedLibrary, resolutionByDevice,
                                                              explicitlyRedirected);
            }
        }

        /// <summary>
        /// Changes the device map in place, and only for an explicit redirection with both a map
        /// and a target. Example: with {g1: "A", g2: ""} and a redirect target displayed as "B",
        /// the map becomes {g1: "A", g2: "B"}.
        /// </summary>
        private static void UnresolvedByDeviceIsResolvedByPoolRedirection(IManagedLibrary redirectedResolution,
                                                       IDictionary<Guid, string> resolutionByDevice,
                                                       bool explicitlyRedirected)
        {
            if (explicitlyRedirected
                && resolutionByDevice != null
                && redirectedResolution != null)
            {
                // The keys are copied to an array first because writing to a dictionary while
                // enumerating it throws.
                Guid[] unresolvedDeviceIDsToBeRedirectedByPool =
                    resolutionByDevice.Where(kv => String.IsNullOrEmpty(kv.Value))
                                       .Select(kv => kv.Key)
                                       .ToArray();
                foreach(var guid in unresolvedDeviceIDsToBeRedirectedByPool)
                    resolutionByDevice[guid] = redirectedResolution.DisplayName;
            }
        }

        /// <summary>
        /// A failed verification and an incomplete library are checked before the file reference,
        /// so they take priority. A null managed library skips both checks.
        /// </summary>
        private static LibraryState GetLibraryState(ILibManItem lmi, IManagedLibrary managedLibrary)
        {
            var signedProps = managedLibrary as IManagedLibrary9;
            if (signedProps is not null)
            {
                if (signedProps.SupportsVerification && !signedProps.IsVerified())
                    return LibraryState.Tampered;

                if (signedProps.Incomplete)
                    return LibraryState.Unavailable;
            }

            return lmi.FileReference is null
                ? GetLibraryStateUnavailableLibrary(lmi)
                : GetLibraryStateAvailableLibrary(managedLibrary);
        }

        private static LibraryState GetLibraryStateUnavailableLibrary(ILibManItem lmi)
        {
            bool isOptionalResolutionNotRequired;
            var plmi = lmi as IPlaceholderLibManItem3;
            isOptionalResolutionNotRequired = plmi is not null && plmi.ResolutionNotRequired;

            // The Optional attribute is checked before ResolutionNotRequired, so an item with both
            // set yields UnavailableOptional.
            if (ExtendedLibManItemAttributes.CreateFromItem(lmi).Optional) return LibraryState.UnavailableOptional;
            if (isOptionalResolutionNotRequired) return LibraryState.UnavailableNotRequired;

            return LibraryState.Unavailable;
        }

        /// <summary>
        /// Returns Unlicensed when a license is required and CheckLicense fails, which
        /// DetermineLibraryErrorState then treats as an error. A verified library with no
        /// certificate is SignedLegacy. It is SignedWithCertificate only when its certificate is
        /// worth checking, not an untrusted self-signed one, and not expired. Every other case,
        /// including a null library, is Available.
        /// </summary>
        private static LibraryState GetLibraryStateAvailableLibrary(IManagedLibrary managedLibrary)
        {
            var managedLibraryLic5 = managedLibrary as IManagedLibrary5;
            var reqLicInfo = managedLibraryLic5?.RequiredLicenseInfo;
            if (reqLicInfo is not null && !reqLicInfo.CheckLicense()) return LibraryState.Unlicensed;

            if (managedLibrary is IManagedLibrary9 signedProps
                && signedProps.SupportsVerification && signedProps.IsVerified())
            {
                // check for legacy / unsigned state
                if (signedProps.Certificate is null) return LibraryState.SignedLegacy;

                // check for signed with trusted certificate
                if (Common.IsCertificateWorthToCheck(signedProps)
                    && !APEnvironment.SecurityMgr.IsUntrustedSelfSignedCertificate(signedProps.Certificate)
                    && !signedProps.HasVerificationState(ESignedLibraryVerificationStates.ExpiredCertificate))
                    return LibraryState.SignedWithCertificate;
            }

            return LibraryState.Available;
        }

        private static string GetLibraryNodeText(ILibManItem lmi, IDictionary<Guid, string> resolutionByDevice)
        {
            // The multiple-values text is used when the device resolutions hold more than one
            // distinct value, with null counted as a value. Example: {g1: "A", g2: "B"} gives the
            // placeholder name followed by " = " and MultipleValues, while {g1: "A", g2: "A"}
            // falls back to ToString().
            if (lmi is IPlaceholderLibManItem imrm
                && resolutionByDevice != null
                && resolutionByDevice.Values.Distinct().Count() > 1)
            {
                return imrm.PlaceholderName + " = " + Strings.MultipleValues;
            }

            return lmi.ToString();
        }

        /// <summary>
        /// A loaded library's display name comes first, then a managed item's Name. A placeholder's
        /// name is taken from its text, and any other item kind yields null.
        /// </summary>
        private static string GetLibraryDisplayName(ILibManItem lmi, IManagedLibrary managedLibrary)
        {
            if (managedLibrary != null) return managedLibrary.DisplayName;

            if (lmi is IManagedLibManItem imli) return imli.Name;
            if (lmi is IPlaceholderLibManItem)
            {
                var str = lmi.ToString();
                // The candidate is the trimmed text after the first '='. It is returned only if
                // Common.ParseDisplayName accepts it. With no '=' in the text, or '=' as its last
                // character, the result is null.
                int index = str.IndexOf('=');
                if (index >= 0
                    && index+1 < str.Length)
                {
                    string displayName = str.Substring(index+1).Trim();
                    string name;
                    ILibraryVersion version;
                    string company;
                    if (Common.ParseDisplayName(displayName, out name, out version, out company))
                        return displayName;
                    return null;
                }
                return null;
            }

            return null;
        }

    }
}
