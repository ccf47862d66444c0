/*
 * Supplies the input assistant with one flat list of the project's applications, each shown under
 * its full application name. GetItems ignores the structured-view flag and delegates to
 * CollectItems. CollectItems returns an empty array for an empty requesting object guid; otherwise
 * it builds one item per application meta object stub found in the project.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
  [TypeGuid("{44872AE4-8066-4D0B-B00E-636ADD4D7724}")]
  public class ApplicationInputAssistantCategory : IInputAssistantCategory
  {
    /// <summary>
    /// Defaults to the localized category title, and can be replaced through Name.
    /// </summary>
    private string m_stName = Strings.Applications;

    #region IInputAssistentCategory Members

    public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
    {
      IInputAssistantItem[] ret = CollectItems(nProjectHandle, objectGuid);
      return ret;
    }

    public string Name
    {
      get
      {
        return m_stName;
      }
      set
      {
        m_stName = value;
      }
    }

    public bool EnableStructuredView
    {
      get { return false; }
    }

    #endregion

    #region private methods

    private ApplicationInputAssistantItem[] CollectItems(int nRequestingProjHandle, System.Guid gdRequestingObj)
    {
      ApplicationInputAssistantItem[] items = null;

      Guid guidEmpty = new Guid();
      // An all-zero guid means there is no requesting object, so no items are offered.
      if (guidEmpty.Equals(gdRequestingObj))
      {
        items = new ApplicationInputAssistantItem[0];
      }
      else
      {
        APEnvironment.ObjectMgr.GetMetaObjectStub(nRequestingProjHandle, gdRequestingObj);

        // Collect all applications
        List<IMetaObjectStub> lstApps = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(nRequestingProjHandle, typeof(IApplicationObject));

        List<ApplicationInputAssistantItem> lstItems = new List<ApplicationInputAssistantItem>();

        foreach (IMetaObjectStub mos in lstApps)
        {
          // Create new items
          string name = APEnvironment.ObjectMgrUtilities.GetFullApplicationName(mos);
          lstItems.Add(new ApplicationInputAssistantItem(name , mos));
        }


        // The list is copied into an array because the interface returns one. With no applications
        // the result is an empty array, not null.
        items = new ApplicationInputAssistantItem[lstItems.Count];
        lstItems.CopyTo(items);
      }
      return items;
    }

    #endregion
  }
}
