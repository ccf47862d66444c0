/*
 * Picks the post processor to run after an accepted edit, from the editor type and the visual
 * element's name and type pair. On a trend element, Application2 edits get the trend application
 * processor and DataSource edits get the trend data source processor. Alarm tables and alarm
 * banners get the alarm processor for both editor types. Every other combination yields null.
 */
using System;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing
{
  internal sealed class AcceptEditPostProcessorFactory
  {

    #region singleton

    private static AcceptEditPostProcessorFactory s_Instance;
    private AcceptEditPostProcessorFactory()
    {
    }
    internal static AcceptEditPostProcessorFactory Instance
    {
      get
      {
        // The single instance is created on first access.
        if (null == s_Instance)
        {
          s_Instance = new AcceptEditPostProcessorFactory();
        }
        return s_Instance;
      }
    }

    #endregion

    internal static IAcceptEditPostProcessor CreateInstance(string stEditorType, GenericVisualElem visuElem)
    {
      IAcceptEditPostProcessor ret = null;
      // - Trend
      bool bIsTrend = "Trend".Equals(visuElem.ElementName) && "VisuFbElemTrend".Equals(visuElem.TypeName);
      
      // - Alarm
      bool bIsAlarm = ("AlarmTable".Equals(visuElem.ElementName) && "VisuFbElemAlarmTable".Equals(visuElem.TypeName)) ||
                      ("AlarmBanner".Equals(visuElem.ElementName) && "VisuFbElemAlarmBanner".Equals(visuElem.TypeName));

      // Example: element AlarmBanner of type VisuFbElemAlarmBanner with editor type DataSource
      // gets an AlarmAcceptEditPostProcessor, and the same element with any unlisted editor type
      // gets null.
      switch (stEditorType)
      {
        case "Application2":
          if (bIsTrend)
          {
            ret = new TrendApplicationAcceptEditPostProcessor(visuElem);
          }
          else if (bIsAlarm)
          {
            ret = new AlarmAcceptEditPostProcessor(visuElem);
          }
          break;
        case "DataSource":
          if (bIsTrend)
          {
            ret = new TrendDataSourceAcceptEditPostProcessor(visuElem);
          }
          else if (bIsAlarm)
          {
            ret = new AlarmAcceptEditPostProcessor(visuElem);
          }

          break;
        default:
          break;
      }
      return ret;
    }
  }
}
