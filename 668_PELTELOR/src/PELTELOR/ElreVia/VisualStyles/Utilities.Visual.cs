/*
 * Looks up visualization data through the global environment: the visual manager among an
 * application's sub-objects, a repository profile by the name of an available profile, and a
 * library version in the active profile. Each lookup scans in order and returns the first match.
 * When nothing matches, it returns Guid.Empty or null.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualStyles
{
    // The profile lookups of Utilities.cs (they need the visualization profiles of 664/665) and the
    // search for the visual manager object (its interface is the visual object's, 666); moved here unchanged.
    public static partial class Utilities
    {
        /// <summary>
        /// Searches the sub-objects of the application for a visual manager object
        /// and returns its <see cref="Guid"/>.
        /// </summary>
        internal static Guid FindVisualManager(int nProjectHandle, Guid gdApplication)
        {
            // Only the direct sub-objects of the application are checked; sub-objects of those
            // sub-objects are not visited.
            foreach (Guid sub in APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdApplication).SubObjectGuids)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, sub);
                // IsAssignableFrom also accepts any type that implements or derives from the
                // interface, so any manager type built on it matches.
                if (typeof(IVisualManagerObject).IsAssignableFrom(stub.ObjectType))
                {
                    return sub;
                }
            }
            // Guid.Empty stands for no visual manager among the sub-objects.
            return Guid.Empty;
        }

        internal static VisualElemRepository.IRepositoryProfile FindVisuProfileByName(string profileName)
        {
            foreach (VisualElemRepository.Profiles.IVisualizationProfile profile in APEnvironment.VisualizationProfileMgr.AvailableProfiles)
            {
                // Profiles that do not implement IVisualizationProfile2 have no Name to compare
                // and are skipped.
                VisualElemRepository.Profiles.IVisualizationProfile2 profile2 = (profile as VisualElemRepository.Profiles.IVisualizationProfile2);
                if (profile2 != null)
                {
                    // The == comparison is ordinal and case-sensitive, so "Profile" and "profile"
                    // differ; with duplicate names the first profile in AvailableProfiles wins.
                    if (profile2.Name == profileName)
                    {
                        return profile2.RepositoryProfile;
                    }
                }
            }
            return null;
        }

        public static Version GetCurrentVisuElemsVersion()
        {
            // Returns null when no profile is active or the active profile has no library with
            // this company and title.
            return GetCurrentVisuLibVersion("System", "VisuElems");
        }

        private static Version GetCurrentVisuLibVersion(string company, string title)
        {
            VisualElemRepository.Profiles.IVisualizationProfile profile = APEnvironment.VisualizationProfileMgr.ActiveProfile;
            if (profile == null)
                return null;
                
            foreach (VisualElemRepository.Profiles.IVisualizationLibrary lib in profile.Libraries)
            {
                // Unlike the profile-name lookup, company and title are compared ignoring case, so
                // "system" and "visuelems" match as well.
                if (lib.Company.Equals(company, StringComparison.OrdinalIgnoreCase)
                 && lib.Title.Equals(title, StringComparison.OrdinalIgnoreCase))
                {
                    return lib.Version;
                }
            }
            return null;
        }
    }
}
