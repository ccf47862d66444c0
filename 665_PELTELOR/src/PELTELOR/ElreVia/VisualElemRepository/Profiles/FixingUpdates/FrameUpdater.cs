using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    /// <summary>
    /// since library version 3.5.8 the element 'Frame' has an additional parameter
    /// 'Frame presentation type'. This modifier sets this parameter to 'FRAME'.
    /// </summary>
    class FrameUpdater : IOneTimeProfileSwitchUpdater
    {
        Version _VersionLibOld;
        Version _VersionLibNew;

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
        /// this method updates the selected visu element.
        /// since library version 3.5.8 the element 'Frame' has an additional parameter
        /// 'Frame presentation type'. This modifier sets this parameter to 'FRAME'.
        /// </summary>
        /// <param name="vo">visu element</param>        
        public void Update(IVisualObject vo)
        {
            if (vo != null)
            {
                // The old boolean member decides the value of the new enum member.
                string stDrawFrame = "m_bDrawFrame";
                string stShowFrameTypeMember = "m_nShowFrameType";

                IFlatVisualElementList flatvisuElementList = APEnvironment.CreateFlatVisualElementWrapper();
                flatvisuElementList.Initialize(vo.VisualElemList);
                foreach (IVisualElem visuElement in flatvisuElementList)
                {
                    // Elements without IVisualElem8 cannot create the new member and are skipped,
                    // even though IsToUpdate counts them.
                    if (visuElement is IVisualElem8 && visuElement.ElementName.Equals("Frame"))
                    {
                        IVisualElemMember m_bDrawFrame = ((IVisualElem)(IVisualElem8)visuElement).GetVisualElemMember(stDrawFrame);

                        // New value of 'm_nShowFrameType' depends consists of the old value of 'm_bDrawFrame' 
                        string newVal = "NO_FRAME_WITH_OFFSET";
                        if (m_bDrawFrame != null && (m_bDrawFrame.Value is bool))
                        {
                            newVal = true.Equals(m_bDrawFrame.Value) ? "FRAME" : "NO_FRAME_WITH_OFFSET";
                        }

                        // get the value of 'm_nShowFrameType'
                        IVisualElemMember m_nShowFrameType = ((IVisualElem8)visuElement).GetVisualElemMember(stShowFrameTypeMember, true, newVal);
                        
                        // set the new value of 'm_nShowFrameType'
                        if (m_nShowFrameType != null)
                        {
                            m_nShowFrameType.Value = newVal;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// checks whether the update is to be done. Since library version 3.5.8 the element 'Frame' has an additional parameter 'Frame presentation type'.
        /// If the profile is switched to a new library version, visu elements affected have to be updated. 
        /// </summary>
        /// <param name="vo">visu element object to check</param>
        /// <returns>true if update has to be done; else false</returns>
        public bool IsToUpdate(IVisualObject vo)
        {
            if (this._VersionLibNew == null || this._VersionLibOld == null)
            {
                return false;
            }

            Version followingLibraryVersion = new Version(3, 5, 8, 0);

            IVisualElemList visuElemList = vo.VisualElemList;
            if (visuElemList != null && this._VersionLibOld < followingLibraryVersion && this._VersionLibNew >= followingLibraryVersion)
            {
                IFlatVisualElementList flatvisuElementList = APEnvironment.CreateFlatVisualElementWrapper();
                flatvisuElementList.Initialize(vo.VisualElemList);
                foreach (IVisualElem visuElement in flatvisuElementList)
                {
                    // Only elements named exactly "Frame" trigger the update.
                    if (visuElement.ElementName.Equals("Frame"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// order for updates. Lower valued numbers are called earlier than
        /// higher valued numbers.
        /// </summary>
        public int Ordinal
        {
            get { return 3200; }
        }

        /// <summary>
        /// the old and new profile are handed over
        /// </summary>
        /// <param name="oldProfile">old profile</param>
        /// <param name="newProfile">new profile</param>
        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            // get the version of the library in the old profile.
            if (oldProfile != null)
            {
                foreach (SingleLibraryInformation libraryentry in oldProfile.ProfileInfo.Libraries._Libraries)
                {
                    if (libraryentry.Title.Equals("VisuElems"))
                    {
                        this._VersionLibOld = libraryentry.Version;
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
                        this._VersionLibNew = libraryentry.Version;
                        return;
                    }
                }
            }
        }
    }
}
