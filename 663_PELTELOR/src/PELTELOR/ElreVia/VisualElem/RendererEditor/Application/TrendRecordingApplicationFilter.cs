/*
 * Keeps an application only when the data source's last additional browse result contains trend
 * recording manager info whose application equals it.
 */
using System;

using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
  internal sealed class TrendRecordingApplicationFilter : IApplicationFilter
  {
    // ----- IApplicationFilter ---------------------------------------------

    public bool IsRevelantApplication(string stApplication, IDataSourceObject datasource)
    {
      foreach (DataSourcesObject.Provider.IAdditionalBrowseInfo iAdditionalBrowseInfo in datasource.LastAdditionalBrowseInfoResult)
      {
        DataSourcesObject.Provider.ITrendRecordingManagerInfo info = iAdditionalBrowseInfo as DataSourcesObject.Provider.ITrendRecordingManagerInfo;
        // The comparison is exact and case-sensitive, so a data source without such info hides
        // every application.
        if (info != null && stApplication.Equals(info.Application))
        {
          return true;
        }
      }
      return false;
    }
  }
}
