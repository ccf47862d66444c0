/*
 * Gives every visual element of an IVisualObject3 a usable Id, replacing an Id of -1 and any Id
 * already taken by an earlier element. The caller hands over both profiles through SetProfiles,
 * which reads the "VisuElems" library versions. IsToUpdate then reports true only for an upgrade
 * where some element has such an Id. Update walks each element and its sub-elements through one
 * shared Hashtable of Ids, so a duplicate is caught across both levels. StartCheckForUpdate and
 * EndCheckForUpdate do nothing.
 */
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;
using System;
using System.Collections;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    class ElementIdUpdater : IOneTimeProfileSwitchUpdater
    {
        /// <summary>
        /// Versions of the "VisuElems" library in the old and new profile, filled by SetProfiles;
        /// while either is null, IsToUpdate returns false.
        /// </summary>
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
        /// starts the update. For that the visu elements are converted
        /// </summary>
        /// <param name="vo">visu element object</param>
        public void Update(IVisualObject vo)
        {
            // Objects that are not IVisualObject3 are left untouched, because the replacement Ids
            // come from IVisualObject3.UniqueId.
            IVisualObject3 visualObject3 = vo as IVisualObject3;
            if (visualObject3 != null)
            {
                // A new table for each call, shared by the top-level pass and every sub-element
                // pass, so an Id used by any earlier element of this object counts as taken.
                Hashtable htElementIds = new Hashtable();
                IFlatVisualElementList flatVisuElemList = APEnvironment.CreateFlatVisualElementWrapper();
                flatVisuElemList.Initialize(vo.VisualElemList);
                foreach (IVisualElem visualElem in flatVisuElemList)
                {
                    // The element is handled before its own sub-elements, so the parent keeps a
                    // shared Id and the sub-element gets a replacement.
                    CheckAddAndUpdateElementId(visualElem, visualObject3, htElementIds);
                    IVisualElem23 visualElem23 = visualElem as IVisualElem23;
                    if (visualElem23 != null )
                    {
                        // Sub-elements come from IVisualElem23.GetAllSubElements and are flattened
                        // with a fresh wrapper before each is checked.
                        IVisualElemList subElements = visualElem23.GetAllSubElements();
                        IFlatVisualElementList flatSubVisuElemList = APEnvironment.CreateFlatVisualElementWrapper();
                        flatSubVisuElemList.Initialize(subElements);
                        foreach (IVisualElem visualElem2 in flatSubVisuElemList)
                        {
                            CheckAddAndUpdateElementId(visualElem2, visualObject3, htElementIds);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reassigns the Id when needed and records the final Id. Example: Ids 5, 5, -1 in that
        /// order; the first 5 is kept, the second 5 is found in the table and replaced by
        /// visualObject3.UniqueId, and so is the -1. Elements that are not IVisualElem6 carry no Id
        /// and are skipped.
        /// </summary>
        private void CheckAddAndUpdateElementId(IVisualElem visualElem, IVisualObject3 visualObject3, Hashtable htElementIds)
        {
            IVisualElem6 visualElem6 = visualElem as IVisualElem6;
            if (visualElem6 != null)
            {
                if (visualElem6.Id == -1 || htElementIds.Contains(visualElem6.Id))
                {
                    visualElem6.Id = visualObject3.UniqueId;
                }
                // The Id is recorded whether or not it was just replaced, so later elements are
                // compared against it.
                htElementIds.Add(visualElem6.Id, null);
            }
        }

        /// <summary>
        /// checks whether the visu element has to be updated
        /// </summary>
        /// <param name="vo">visu element object</param>
        /// <returns>true if update is needed</returns>
        public bool IsToUpdate(IVisualObject vo)
        {
            if (this._VersionLibNew == null || this._VersionLibOld == null)
            {
                return false;
            }

            if (!(vo is IVisualObject3))
            {
                return false;
            }

            IVisualElemList visuElemList = vo.VisualElemList;
            if (visuElemList != null && this._VersionLibOld < this._VersionLibNew)
            {
                Hashtable htElementIds = new Hashtable();
                IFlatVisualElementList flatVisuElemList = APEnvironment.CreateFlatVisualElementWrapper();
                flatVisuElemList.Initialize(vo.VisualElemList);
                foreach (IVisualElem visualElem in flatVisuElemList)
                {
                    // Uses the same test as CheckAddAndUpdateElementId but changes nothing and
                    // stops at the first offending Id. Here sub-elements are taken from
                    // IVisualElem8.GetSubElements, and only for elements that are also
                    // IVisualElem6.
                    if (visualElem is IVisualElem6)
                    {
                        IVisualElem6 visualElem6 = visualElem as IVisualElem6;
                        if (visualElem6.Id == -1 || htElementIds.Contains(visualElem6.Id))
                        {
                            return true;
                        }

                        htElementIds.Add(visualElem6.Id, null);

                        if (visualElem is IVisualElem8)
                        {
                            IVisualElemList visualElemList = ((IVisualElem8)visualElem).GetSubElements();

                            IFlatVisualElementList flatVisuElemList2 = APEnvironment.CreateFlatVisualElementWrapper();
                            flatVisuElemList2.Initialize(visualElemList);
                            foreach (IVisualElem visualElem2 in flatVisuElemList2)
                            {
                                if (visualElem2 is IVisualElem6)
                                {
                                    IVisualElem6 visualElem6x = visualElem2 as IVisualElem6;
                                    if (visualElem6x.Id == -1 || htElementIds.Contains(visualElem6x.Id))
                                    {
                                        return true;
                                    }

                                    htElementIds.Add(visualElem6x.Id, null);
                                }
                            }

                        }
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
            // Runs in the same slot as other updaters that return 3200; lower values run earlier.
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
                // The first entry titled "VisuElems" wins; if there is none, the field keeps its
                // earlier value.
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
                        // Returning here has the same effect as break, because nothing follows the
                        // loop.
                        return;
                    }
                }
            }
        }
    }
}
