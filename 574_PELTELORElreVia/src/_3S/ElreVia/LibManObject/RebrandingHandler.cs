/*
 * Maps old company names to new ones, collected from every rebranding provider, and uses the map
 * in two ways. It checks whether a pair of company names is a known rebranding. It also reduces a
 * list of candidate libraries to a single library of the new company whenever any candidate
 * belongs to a rebranded old company. The map is built lazily on the first public call, and the
 * private helpers rely on that having happened.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
    [TypeGuid("{99999999-f8ea-480b-8e68-8cb1db91912f}")]
    public class RebrandingHandler : IRebrandingHandler
    {
        /// <summary>
        /// Stays null until Initialize runs, and is then kept for the lifetime of the instance.
        /// </summary>
        private Dictionary<string, string> _htRebrandings;
        private bool _bInitialized = false;

        public bool IsRebrandedCompany(string stCompanyNameOld, string stCompanyNameNew)
        {
            Initialize();
            // True only for the exact mapped pair, compared case-sensitively. A name that has not
            // been rebranded, or a different new name, gives false.
            return _htRebrandings.TryGetValue(stCompanyNameOld, out string newCompanyName) && newCompanyName == stCompanyNameNew;
        }

        internal Dictionary<string, string> GetAllRebrandings()
        {
            Initialize();
            // Returns a copy, so changes made by the caller do not affect the cached map.
            var copy = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> item in _htRebrandings)
            {
                copy.Add(item.Key, item.Value);
            }
            return copy;
        }

        private void Initialize()
        {
            if (_bInitialized)
                return;
            // The initialized flag is set only after every provider has been read, so an exception
            // here leaves the instance uninitialized and the next call starts the map again from
            // scratch.
            _htRebrandings = new Dictionary<string, string>();
            foreach (var p in APEnvironment.CreateRebrandingProviders())
            {
                foreach (IRebranding rebranding in p.GetRebrandings())
                {
                    // Entries with an empty name are skipped, and the first provider to map an old
                    // name wins over later ones.
                    if (!string.IsNullOrEmpty(rebranding.OldCompanyName) &&
                        !string.IsNullOrEmpty(rebranding.NewCompanyName) &&
                        !_htRebrandings.ContainsKey(rebranding.OldCompanyName))
                    {
                        _htRebrandings.Add(rebranding.OldCompanyName, rebranding.NewCompanyName);
                    }
                }

            }
            _bInitialized = true;
        }

        private bool ExistsRebrandedLibWithOldCompanyName(IEnumerable<string> libraries, out string stRebrandedLibNewCompanyName)
        {
            bool bExistsRebrandedLib = false;
            stRebrandedLibNewCompanyName = null;
            foreach (string library in libraries)
            {
                // Stops at the first library whose parsed company is a mapped old name, and
                // returns that company's new name through the out parameter.
                if (InternalDisplayNameParser.ParseDisplayName(library, out string stLibName, out ILibraryVersion version,
                                                out string stCompany) && _htRebrandings.TryGetValue(stCompany, out stRebrandedLibNewCompanyName))
                {
                    bExistsRebrandedLib = true;
                    break;
                }
            }
            return bExistsRebrandedLib;
        }

        private string FindNewestRebrandedLibWithNewCompanyName(IEnumerable<string> libraries, string stRebrandedLibNewCompanyName)
        {
            string stRebrandedLib = null;
            if (stRebrandedLibNewCompanyName == null)
                return null;
            ExactVersion newestVersion = new ExactVersion(0, 0, 0, 0);
            foreach (string library in libraries)
            {
                if (InternalDisplayNameParser.ParseDisplayName(library, out string stLibName, out ILibraryVersion version,
                        out string stCompany))
                {
                    if (version is NewestVersion)
                    {
                        if (stRebrandedLibNewCompanyName == stCompany)
                            return library;
                    }
                    else if (version is ExactVersion ev)
                    {
                        if (stRebrandedLibNewCompanyName == stCompany && newestVersion.ToVersion() < ev.ToVersion())
                        {
                            newestVersion = ev;
                            stRebrandedLib = library;
                        }
                    }
                }
            }
            return stRebrandedLib;
        }

        /// <summary>
        /// Returns a single-element array holding the chosen new-company library. The list is
        /// returned unchanged when no old company is found or no new-company library is present.
        /// </summary>
        internal IEnumerable<string> FilterRebrandedLibraries(IEnumerable<string> libraries)
        {
            Initialize();
            if (ExistsRebrandedLibWithOldCompanyName(libraries, out string stRebrandedLibNewCompanyName))
            {
                var rebrandedLib = FindNewestRebrandedLibWithNewCompanyName(libraries, stRebrandedLibNewCompanyName);
                if (rebrandedLib != null)
                    return new[] { rebrandedLib };
            }
            return libraries;
        }
    }

    /// <summary>
    /// Supplies a single rebranding, the shared singleton instance.
    /// </summary>
    [TypeGuid("eeeeeeee-88da-4026-969c-240d76bcd14d")]
    public class FenvavelRebrandingProvider : IRebrandingProvider
    {
        public IEnumerable<IRebranding> GetRebrandings()
        {
            return new IRebranding[] { _3SToElreviaRebranding.Instance };
        }
    }
}
