using System;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
  class RadiobuttonOffsetUpdater : IOneTimeProfileSwitchUpdater
  {
    #region Attribute

    /// <summary>
    /// Both stay null until SetProfiles finds the library in the matching profile, and IsToUpdate
    /// returns false while either one is null.
    /// </summary>
    Version _VersionLibOld;
    Version _VersionLibNew;
    #endregion

    #region IProfileSwitchUpdater Member

    public void StartCheckForUpdate(int projectHandle)
    {
      // do nothing
    }

    public void EndCheckForUpdate()
    {
      // do nothing
    }

    /// <summary>
    /// No version check happens here; every RadioButton in the object is processed whenever Update
    /// is called.
    /// </summary>
    public void Update(IVisualObject vo)
    {
      if (vo != null)
      {
        IFlatVisualElementList cs = APEnvironment.CreateFlatVisualElementWrapper();
        cs.Initialize(vo.VisualElemList);
        foreach (IVisualElem visualelem in cs)
        {
          if (visualelem.DescriptionTree != null && visualelem.DescriptionTree.TypeNodes != null && visualelem.ElementName.Equals("RadioButton"))
          {
            foreach (ITypeNode lev1 in visualelem.DescriptionTree.TypeNodes)
            {
              if (lev1.Name.Equals("m_Elements"))
              {
                for (int j = 0; j < lev1.ChildCount; j++)
                {
                  ITypeNode lev2 = lev1.GetChild(j);
                  if (lev2.Name.Equals("RadioButtonArea"))
                  {
                    for (int k = 0; k < lev2.ChildCount; k++)
                    {
                      ITypeNode lev3 = lev2.GetChild(k);
                      if (lev3.Name.Equals("Areas"))
                      {
                        for (int l = 0; l < lev3.ChildCount; l++)
                        {
                          ITypeNode lev10 = lev3.GetChild(l);
                          // Only the entry named "[0]" of type VisuFbRadioButtonEntry is changed;
                          // the other area entries keep their offsets.
                          if (lev10.Type.Name.Equals("VisuFbRadioButtonEntry") && lev10.Name.Equals("[0]"))
                          {
                            for (int m = 0; m < lev10.ChildCount; m++)
                            {
                              ITypeNode lev4 = lev10.GetChild(m);
                              if (lev4.Name.Equals("iPixelOffset"))
                              {
                                IBasicTypeNode basTypeNode = lev4 as IBasicTypeNode;
                                // A non-basic node or a null value ends the scan of this entry
                                // without writing anything.
                                if ((basTypeNode == null) || (basTypeNode.Value == null))
                                  break;
                                // The value is set to a boxed int 0, whatever numeric type the
                                // node held before.
                                basTypeNode.Value = 0;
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
          }
        }
      }
    }

    public bool IsToUpdate(IVisualObject vo)
    {

      if (_VersionLibNew == null || _VersionLibOld == null)
        return false;
      Version Last5var = new Version(3, 5, 6, 0);


      IVisualElemList visualElemList = vo.VisualElemList;
      if (visualElemList != null && _VersionLibOld < Last5var && _VersionLibNew >= Last5var)
      {
        IFlatVisualElementList cs = APEnvironment.CreateFlatVisualElementWrapper();
        cs.Initialize(vo.VisualElemList);
        foreach (IVisualElem visualElem in cs)
        {
          // One RadioButton anywhere in the flattened list is enough to mark the object.
          if (visualElem.ElementName.Equals("RadioButton"))
            return true;
        }

      }
      return false;
    }

    public int Ordinal
    {
      get
      {
        return 3200;
      }
    }


    public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
    {
      if (oldProfile != null)
      {
        // Only the first library with this title is used. If the profile has no such library, or
        // the profile is null, the field keeps the value it already held.
        foreach (SingleLibraryInformation lib in oldProfile.ProfileInfo.Libraries._Libraries)
        {
          if (lib.Title.Equals("VisuElemsWinControls"))
          {
            _VersionLibOld = lib.Version;
            break;
          }
        }
      }
      if (newProfile != null)
      {
        foreach (SingleLibraryInformation lib in newProfile.ProfileInfo.Libraries._Libraries)
        {
          if (lib.Title.Equals("VisuElemsWinControls"))
          {
            _VersionLibNew = lib.Version;
            break;
          }
        }
      }
    }

    #endregion

  }
}
