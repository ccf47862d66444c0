/*
 * Chooses the application filter for a visual element. An element named Trend of type
 * VisuFbElemTrend gets a trend recording filter; any other element gets null, which makes the
 * application editor list every application.
 */
using System;
using PELTELOR.ElreVia.VisualElem.RendererEditor.Application;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
  internal static class ApplicationFilterFactory
  {
    internal static IApplicationFilter CreateInstance(GenericVisualElem visuElem)
    {
      IApplicationFilter ret = null;
      if ("Trend".Equals(visuElem.ElementName) &&
          "VisuFbElemTrend".Equals(visuElem.TypeName))
      {
        ret = new TrendRecordingApplicationFilter();
      }
      return ret;
    }
  }
}
