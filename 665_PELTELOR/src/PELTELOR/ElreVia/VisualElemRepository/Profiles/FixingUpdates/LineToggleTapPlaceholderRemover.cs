using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using System;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
	/// <summary>
	/// In visu element line in library version 3.5.7 the 'toggle/tap' option was made invisible due to missing flash-functionality.
	/// This option (place-holder variable: &lt;toggle/tap variable&gt;) remains in the configuration if the element visibility is set at all.
	/// Now the 'toggle/tap' option for the line direction is completely removed again from library manager version to v.3.5.7 on.
	/// If the profile is switched to the new library version, single 'toggle/tap' variables existing in the visu element configuration are removed.
	/// </summary>
	sealed class LineToggleTapPlaceholderRemover : IOneTimeProfileSwitchUpdater
    {
        private Version _libVersionOld;
        private Version _libVersionNew;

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
        /// This method removes all placeholder variables '&lt;toggle/tap variable&gt;' in the member 'm_pLineDirectionVariable.DigitalVar'.
        /// </summary>
        /// <param name="vo">visual object to update</param>
        public void Update(IVisualObject vo)
        {
            IVisualObject6 visu = vo as IVisualObject6;
            if (visu != null)
            {
                foreach (IVisualElem ve_i in visu.GetVisualElems(EVisualElemType.All))
                {
                    // Both the element name and the type name must match exactly before the member
                    // is touched.
                    if("Line".Equals(ve_i.ElementName) && "VisuFbElemLine".Equals(ve_i.TypeName))
                    {
                        // The member path is written with two dots between the names and must
                        // match the stored member name exactly.
                        IVisualElemMember dvarMem = ve_i.GetVisualElemMember("m_pLineDirectionVariable..DigitalVar");
                        // Only the untouched placeholder text is removed; a real variable assigned
                        // by the user is kept.
                        if(dvarMem != null && "<toggle/tap variable>".Equals(dvarMem.Value))
                        {
                            IVisualElem5 ve5 = ve_i as IVisualElem5;
                            if(ve5 != null)
                            {
                                // Removing the member is preferred; elements without IVisualElem5
                                // only get their value cleared to null.
                                ve5.MemberList.Remove(dvarMem);
                            }
                            else
                            {
                                dvarMem.Value = null;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// This method decides whether the update have to be called for given visual object
        /// </summary>
        /// <param name="vo">IVisualObject</param>
        /// <returns>true if update is necessary</returns>
        public bool IsToUpdate(IVisualObject vo)
        {
            bool isToUpdate = false;
            if(null != _libVersionNew && null != _libVersionOld)
            {
                Version prev_to_3_5_7_0 = new Version(3,5,7,0);
                Version prev_to_3_5_7_999 = new Version(3,5,7,999);
                Version later_then_3_5_8_0 = new Version(3, 5, 8, 0);
                isToUpdate =
                    prev_to_3_5_7_0 <= _libVersionOld && _libVersionOld <= prev_to_3_5_7_999
                    && later_then_3_5_8_0 <= _libVersionNew;
            }
            return isToUpdate;
        }

        /// <summary>
        /// order for updates. Lower valued numbers are called earlier than
        /// higher valued numbers.
        /// </summary>
        public int Ordinal
        {
            get { return 3700; }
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
                        this._libVersionOld = libraryentry.Version;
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
                        this._libVersionNew = libraryentry.Version;
                        break;
                    }
                }
            }
        }
    }
}
