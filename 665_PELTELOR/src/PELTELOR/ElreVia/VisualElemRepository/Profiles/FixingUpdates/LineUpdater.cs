using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    /// <summary>
    /// since library version 3.5.8 a static level is either to be found for every element
    /// or it is known that a static level is not need at all.If the static level is not present, 
    /// this modifier calculates the appropriate value for member __StaticElementMember
    /// </summary>
    class LineUpdater : IOneTimeProfileSwitchUpdater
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
        /// since library version 3.5.8 a static level is either to be found for every element or it is known that a static level is not need at all.
        /// If the static level is not present, this modifier calculates the appropriate value for member __StaticElementMember
        /// and update it
        /// </summary>
        /// <param name="vo">visu element</param>        
        public void Update(IVisualObject vo)
        {
            if (vo != null)
            {
                string stStaticElementMember = "__StaticElementMember";

                IFlatVisualElementList flatvisuElementList = APEnvironment.CreateFlatVisualElementWrapper();
                flatvisuElementList.Initialize(vo.VisualElemList);

                // The offline painter is bound to this object's project and guid, so one instance
                // serves every element of the object.
                IVisualElementPainter3 veOfflinePainter = APEnvironment.CreateGeneratedAssemblyBasedOfflinePainter();
                veOfflinePainter.Initialize(vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid);
                // Declared outside the loop and reset for each element before DrawElement
                // updates it by ref.
                bool isStatic = true;
                foreach (IVisualElem visuElement in flatvisuElementList)
                {
                    isStatic = true;
                    if (visuElement is IVisualElem8)
                    {
                        veOfflinePainter.DrawElement(visuElement, true, null, ByteOrder.LittleEndian, ref isStatic);
                        // Any input handling makes an element non-static, whatever the painter
                        // reported.
                        isStatic = isStatic && visuElement.InputConfiguration.ComplexInputs.Length == 0
                            && visuElement.InputConfiguration.InputEvents.Length == 0
                            && visuElement.InputConfiguration.StandardInputhandling == false;

                        // since ElreVia 3.5.8.10 a element attribute may depend on the amount of defined
                        // user management classes. e.g. input deactivation depends on the user
                        {
                            IVisualElem14 userDependentElem = visuElement as IVisualElem14;
                            // Access rights that depend on user management classes make the
                            // element non-static.
                            if (userDependentElem != null && userDependentElem.UserMgmtAccesRights != null && userDependentElem.UserMgmtAccesRights.Count > 0)
                            {
                                isStatic = false;
                            }
                        }
                        // The member is created with the computed value if missing, then set so
                        // that existing members are overwritten too.
                        IVisualElemMember member = ((IVisualElem8)visuElement).GetVisualElemMember(stStaticElementMember, true, isStatic);
                        if (member != null)
                        {
                            member.Value = isStatic;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// checks whether the update is to be done. Since library version 3.5.8 the element 'Line' has no static level any longer.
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
                    // The check triggers only on elements named "Line", but Update recomputes the
                    // static flag for every IVisualElem8 element.
                    if (visuElement.ElementName.Equals("Line"))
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
