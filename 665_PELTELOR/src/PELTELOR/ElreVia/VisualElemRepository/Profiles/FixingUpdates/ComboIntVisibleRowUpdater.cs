using System;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    /// <summary>
    /// refactoring visual elem store when  ComboBoxInteger Element is drop
    /// </summary>
    class ComboIntVisibleRowUpdater : IOneTimeProfileSwitchUpdater
    {
        /// <summary>
        /// Set together by SetProfiles, and left untouched when either profile is null.
        /// </summary>
        System.Version _VersionLibOld = null;
        System.Version _VersionLibNew = null;

        public void StartCheckForUpdate(int projectHandle)
        {
        }

        public void EndCheckForUpdate()
        {
        }
        
        public void Update(IVisualObject vo)
        {
            if (vo != null)
            {
                IFlatVisualElementList list = APEnvironment.CreateFlatVisualElementWrapper();
                list.Initialize(vo.VisualElemList);
                foreach (IVisualElem elem in list)
                {
                    // Elements that do not implement IVisualElem22 are skipped even when they are
                    // named ComboBoxInteger.
                    if (elem is IVisualElem22 && elem.ElementName.Equals("ComboBoxInteger"))
                    {
                        UpdateComboboxIntToExplicitRowCount((IVisualElem22)elem);
                    }
                }
            }
        }

        private static void UpdateComboboxIntToExplicitRowCount(IVisualElem22 visualElem22)
        {
            // Members are addressed here by dotted path rather than by CRC id.
            String prefix = "m_List.m_NumberOfRowsSelectedValue";
            String magicValue = "m_List.m_iVisibleRows";
            IVisualElemMember member = visualElem22.GetVisualElemMember(magicValue);
            // A stored row count of zero or less keeps the current mode. A missing member or a
            // non-Int16 value does not stop the change.
            if (member != null && member.Value is Int16 && (Int16)member.Value <= 0)
            {
                return;
            }
            String elementTypeName = "VISU_ST_EXPLICIT";

            // The member is requested through IVisualElem8 with the explicit mode as default, then
            // assigned that same value.
            IVisualElemMember styleValueProperty = (visualElem22 as IVisualElem8).GetVisualElemMember(prefix, true, elementTypeName) as IVisualElemMember;
            //refactor
            if (styleValueProperty != null)
            {
                styleValueProperty.Value = elementTypeName;
            }
        }

        #region IProfileUpdater Members

        public bool IsToUpdate(IVisualObject vo)
        {
            if (_VersionLibNew == null || _VersionLibOld == null)
            {
                return false;
            }

            if (    vo.VisualElemList != null
                &&  (_VersionLibOld < new System.Version("3.5.14.0") && _VersionLibNew >= new System.Version("3.5.17.0")))
            {
                IFlatVisualElementList wrapper = APEnvironment.CreateFlatVisualElementWrapper();
                wrapper.Initialize(vo.VisualElemList);
                foreach (IVisualElem elem in wrapper)
                {
                    //condition to use this updater
                    if (elem.ElementName.Equals("ComboBoxInteger"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public int Ordinal
        {
            get
            {
                // Fixed ordinal of this updater.
                return 4600;
            }
        }

        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            // Both profiles are needed. Otherwise the fields keep whatever they held before.
            if (oldProfile == null || newProfile == null)
            {
                return;
            }

            _VersionLibOld = oldProfile.ProfileVersion;
            _VersionLibNew = newProfile.ProfileVersion;
        }
        #endregion
    }
}
