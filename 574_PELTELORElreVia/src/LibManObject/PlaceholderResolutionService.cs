/*
 * Resolves one library placeholder for one application object. ResolvePlaceholderLibrary picks the
 * resolver registered for the given Guid and calls it through the newest interface it supports.
 * Unless that resolver is the mapping resolver, a non-empty result is then passed through the
 * mapping resolver as well. Every call resets and refills ResolutionInfo, HasBeenRedirected and
 * ResolutionWithPreservedAsterisk, which hold the side results of that call.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Service class which resolves library placeholders
    /// </summary>
    public class PlaceholderResolutionService
    {
        private readonly int _projectHandle;
        private readonly Guid _appObjectGuid;
        private readonly string _placeholderName;
        private readonly string _defaultResolution;
        private readonly bool _considerRedirection;
        private readonly Guid _resolverGuid;
        /// <summary>
        /// These two are plain fields because the resolvers receive them as out arguments, which
        /// properties cannot be.
        /// </summary>
        private string _resolutionInfo;
        private bool _hasBeenRedirected;

        public string ResolutionInfo
        {
            get { return _resolutionInfo; }
            private set { _resolutionInfo = value; }
        }

        public bool HasBeenRedirected
        {
            get { return _hasBeenRedirected; }
            private set { _hasBeenRedirected = value; }
        }

        public string ResolutionWithPreservedAsterisk { get; private set; }

        public PlaceholderResolutionService(int projectHandle, Guid appObjectGuid, string placeholderName, string defaultResolution, bool considerRedirection, Guid resolverGuid)
        {
            _projectHandle = projectHandle;
            _appObjectGuid = appObjectGuid;
            _placeholderName = placeholderName;
            _defaultResolution = defaultResolution;
            _considerRedirection = considerRedirection;
            _resolverGuid = resolverGuid;

            ResolutionInfo = string.Empty;
            HasBeenRedirected = false;
            ResolutionWithPreservedAsterisk = string.Empty;
        }

        public string ResolvePlaceholderLibrary()
        {
            // Resetting first keeps results of a previous call from carrying over when a resolver
            // leaves these values untouched.
            ResolutionInfo = Strings.ResolutionInfoUnknown;
            HasBeenRedirected = false;
            string resolutionWithPreservedAsterisk = null;
            try
            {
                string result;
                object resolver = Common.GetResolver(_resolverGuid);
                // A resolver implementing both interfaces takes the target-aware path; one
                // implementing neither yields null.
                if (resolver is ILibraryPlaceholderResolution)
                {
                    result = ResolveForTarget(resolver, ref resolutionWithPreservedAsterisk);
                }
                else if (resolver is ILibraryPlaceholderResolutionEx)
                {
                    result = Resolve(resolver);
                }
                else
                {
                    result = null;
                }
                // Mapping is applied after both paths; the asterisk-preserving form itself is not
                // mapped.
                result = this.TryMapResolution(result);
                // Only ILibraryPlaceholderResolution4 fills the preserved form; otherwise it
                // equals the mapped result.
                ResolutionWithPreservedAsterisk = resolutionWithPreservedAsterisk ?? result;
                return result;
            }
            catch
            {
                ResolutionWithPreservedAsterisk = null;
                return null;
            }
        }

        private string TryMapResolution(string result)
        {
            // if we are not going to resolve the mapping-resolver we need to check the result of the resolvers
            // and need to resolve the mapping, because as far as the language model provider / serivce is concerend
            // a mapping-resolver provides the language model
            if (_resolverGuid != MappingResolution.TypeGuid && !string.IsNullOrEmpty(result))
            {
                var mappingResolver = Common.GetResolver(MappingResolution.TypeGuid) as ILibraryPlaceholderResolutionEx;

                Debug.Assert(mappingResolver != null);
                var mappingResolverEx = mappingResolver as ILibraryPlaceholderResolutionEx2;
                if (mappingResolverEx != null)
                {
                    // The resolution is passed as both placeholder name and default, and a
                    // non-null info text from the mapping resolver replaces the earlier one.
                    result = mappingResolverEx.ResolvePlaceholder(_appObjectGuid, result, result, out _, out string s);
                    if (s != null)
                    {
                        ResolutionInfo = s;
                    }
                }
                else
                {
                    result = mappingResolver.ResolvePlaceholder(_appObjectGuid, result, result, out _);
                }
            }

            return result;
        }

        /// <summary>
        /// Handles extended resolvers that take no target settings; only the Ex2 variant fills
        /// ResolutionInfo, while the older one leaves the reset value.
        /// </summary>
        private string Resolve(object resolver)
        {
            string result;
            var ex2 = resolver as ILibraryPlaceholderResolutionEx2;
            if (ex2 != null)
            {
                result = ex2.ResolvePlaceholder(_appObjectGuid, _placeholderName, _defaultResolution, out _, out _resolutionInfo);
            }
            else
            {
                result = ((ILibraryPlaceholderResolutionEx)resolver).ResolvePlaceholder(_appObjectGuid, _placeholderName, _defaultResolution, out _);
            }
            return result;
        }

        /// <summary>
        /// Target settings come from the device above the application object, and are null when no
        /// device identification is found. Version 4 and version 3 resolvers receive the
        /// redirection flag and write the info and redirection state. Version 4 also supplies the
        /// preserved-asterisk form. The basic interface leaves all of these at their reset values.
        /// </summary>
        private string ResolveForTarget(object resolver, ref string rwpa)
        {
            string result;
            IDeviceIdentification devId = Common.GetDeviceIdentification(Common.GetParentDeviceObject(_projectHandle, _appObjectGuid));
            ITargetSettings ts = devId != null ? APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devId) : null;
            var resolver4 = resolver as ILibraryPlaceholderResolution4;
            if (resolver4 != null)
            {
                result = resolver4.ResolvePlaceholder(ts, _appObjectGuid, _placeholderName, _defaultResolution, _considerRedirection, out _, out _resolutionInfo, out _hasBeenRedirected, out rwpa);
            }
            else
            {
                var resolver3 = resolver as ILibraryPlaceholderResolution3;
                if (resolver3 != null)
                {
                    result = resolver3.ResolvePlaceholder(ts, _appObjectGuid, _placeholderName, _defaultResolution, _considerRedirection, out _, out _resolutionInfo, out _hasBeenRedirected);
                }
                else
                {
                    result = ((ILibraryPlaceholderResolution)resolver).ResolvePlaceholder(ts, _placeholderName, _defaultResolution, out _);
                }
            }
            return result;
        }
    }
}
