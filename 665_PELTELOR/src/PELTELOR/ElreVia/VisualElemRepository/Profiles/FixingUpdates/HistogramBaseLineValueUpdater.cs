using System;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    internal class HistogramBaseLineValueUpdater : IOneTimeProfileSwitchUpdater
    {
        Version _VersionLibOld = null;
        Version _VersionLibNew = null;
        
        public void StartCheckForUpdate(int projectHandle)
        {
        }

        public void EndCheckForUpdate()
        {
        }

        /// <summary>
        /// baseLineTmp starts at 0.0 for each histogram, so rBaseLine receives 0.0 when it comes
        /// before rScaleStart among the children of m_Scale. The break after the write ends the
        /// scan of that node.
        /// </summary>
        public void Update(IVisualObject vo)
        {
            if (vo != null)
            {
                foreach (IVisualElem elem in vo.VisualElemList)
                {
                    // Elements without a description tree or type nodes are skipped before their
                    // name is compared.
                    if (elem.DescriptionTree != null
                    && elem.DescriptionTree.TypeNodes != null
                    && elem.ElementName.Equals("Histogram"))
                    {
                        float baseLineTmp = 0.0f;
                        foreach (ITypeNode node in elem.DescriptionTree.TypeNodes)
                        {
                            if (node.Name.Equals("m_Scale"))
                            {
                                for (int j = 0; j < node.ChildCount; j++)
                                {
                                    ITypeNode internalNode = node.GetChild(j);
                                    if (internalNode.Name.Equals("rScaleStart"))
                                    {
                                        IBasicTypeNode basic = internalNode as IBasicTypeNode;
                                        if (basic != null)
                                        {
                                            // Value is unboxed as a float, so rScaleStart has to
                                            // hold a boxed float.
                                            baseLineTmp = (float)basic.Value;
                                        }
                                    }
                                    else if (internalNode.Name.Equals("rBaseLine"))
                                    {
                                        IBasicTypeNode basic = internalNode as IBasicTypeNode;
                                        IVisualElemMemberProvider cop = elem as IVisualElemMemberProvider;
                                        if (cop != null)
                                        {
                                            // The member is requested by its CRC id before the
                                            // write, and the write happens only when the element
                                            // is an IVisualElemMemberProvider.
                                            cop.GetVisualElemMember(basic.CRCIdNumber, null, true, true);
                                            if(basic != null)
                                            {
                                                basic.Value = baseLineTmp;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public bool IsToUpdate(IVisualObject vo)
        {
            if (_VersionLibNew == null || _VersionLibOld == null)
                return false;

            Version verChange = new Version(3, 5, 6, 0);

            IVisualElemList lstAllElems = vo.VisualElemList;

            if (lstAllElems != null)
            {
                if (_VersionLibOld < verChange && _VersionLibNew >= verChange)
                {
                    foreach (IVisualElem elem in lstAllElems)
                    {
                        if (elem.ElementName.Equals("Histogram"))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public int Ordinal
        {
            get { return 3100; }
        }

        /// <summary>
        /// Reads the first library titled VisuElemMeter from each non-null profile; a null profile
        /// or a missing library leaves that field as before, and a null field makes IsToUpdate
        /// return false.
        /// </summary>
        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            if (oldProfile != null)
            {
                foreach (SingleLibraryInformation info in oldProfile.ProfileInfo.Libraries._Libraries)
                {
                    if (info.Title.Equals("VisuElemMeter"))
                    {
                        _VersionLibOld = info.Version;
                        break;
                    }
                }
            }
            if (newProfile != null)
            {
                foreach (SingleLibraryInformation info in newProfile.ProfileInfo.Libraries._Libraries)
                {
                    if (info.Title.Equals("VisuElemMeter"))
                    {
                        _VersionLibNew = info.Version;
                        break;
                    }
                }
            }
        }
    }
}
