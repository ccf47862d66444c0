using System;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    /// <summary>
    /// Since library version 3.5.9.30, for fontsizes a value different from the default
    /// is explicitly stored into the descriptiontree. Before this version, a value different
    /// from the default was stored into the untyped member expression. If the fontsize has
    /// been set explicitly in 3.5.9.30 or later and saved, downgrading to a library version
    /// before 3.5.9.30 will not recognize the fontsize.
    /// This migrator covers the case where a profile is switched from a version that contains
    /// 3.5.9.30 or later to a version that is prior to 3.5.9.30. If there is an explicitly
    /// set fontsize in the visualization, its value is moved into the 'Expression' member.
    /// </summary>
    sealed class FontSizeDowngrader : IOneTimeProfileSwitchUpdater
    {
        private Version _libVersionOld;
        private Version _libVersionNew;

        /// <summary>
        /// order for updates. Lower valued numbers are called earlier than higher valued numbers.
        /// </summary>
        public int Ordinal
        {
            get { return int.MaxValue; }
        }
        /// <summary>
        /// notification that checking for necessary updates starts for a project
        /// </summary>
        /// <param name="projectHandle">handle of the current project</param>
        public void StartCheckForUpdate(int projectHandle)
        {
        }
        /// <summary>
        /// notification that checking for necessary updates for a project is done
        /// </summary>
        public void EndCheckForUpdate()
        {
        }
        /// <summary>
        /// the old and new profile are handed over
        /// </summary>
        /// <param name="oldProfile">old profile</param>
        /// <param name="newProfile">new profile</param>
        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            // get the version of the library in the old profile
            if (oldProfile != null)
            {
                foreach (SingleLibraryInformation libraryentry in oldProfile.ProfileInfo.Libraries._Libraries)
                {
                    if (libraryentry.Title.Equals("VisuElems"))
                    {
                        _libVersionOld =  libraryentry.Version;
                        break;
                    }
                }
            }

            // get the version of the library in the new profile
            if (newProfile != null)
            {
                foreach (SingleLibraryInformation libraryentry in newProfile.ProfileInfo.Libraries._Libraries)
                {
                    if (libraryentry.Title.Equals("VisuElems"))
                    {
                        _libVersionNew = libraryentry.Version;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// checks whether the visu element has to be updated
        /// </summary>
        /// <param name="vo">visu element</param>
        /// <returns>true if update is needed</returns>
        public bool IsToUpdate(IVisualObject vo)
        {
            Version versionToMigrater = new Version(3,5,9,30);
            return _libVersionNew != null && _libVersionNew < versionToMigrater
                && _libVersionOld != null && _libVersionOld >= versionToMigrater;
        }
        /// <summary>
        /// starts the update. For that the visu element is converted and the fontsize 
        /// is moved in the expression member
        /// </summary>
        /// <param name="vo">Visu element</param>
        public void Update(IVisualObject vo)
        {
            IVisualObject6 vo6;
            if ((vo6 = vo as IVisualObject6) != null)
            {
                // Only objects implementing IVisualObject6 are walked; other visual objects are
                // left unchanged.
                foreach (IVisualElem visualElement in vo6.GetVisualElems(EVisualElemType.All))
                {
                    IVisualElem5 visualElem5;
                    if ((visualElem5 = visualElement as IVisualElem5) != null)
                    {
                        foreach (IVisualElemMember member in visualElem5.MemberList)
                        {
                            if (member.Value != null)
                            {
                                IFontSizeObject fontsizeObject;
                                if ((fontsizeObject = member.Value as IFontSizeObject) != null)
                                {
                                    // Replaces the typed font size object with its untyped
                                    // expression so that an older library can still read the
                                    // value.
                                    member.Value = fontsizeObject.Expression;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
