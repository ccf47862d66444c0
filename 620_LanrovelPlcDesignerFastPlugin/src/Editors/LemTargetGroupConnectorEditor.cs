/*
 * Connector editor that hosts three pages and hides the generic parameter editor. Each page gets a
 * back reference to this editor. The parameter filter passed in is stored and handed back by
 * GetParameterFilter, while the connector argument is not used. Reload does nothing, and Save
 * forwards the commit flag to the pages.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;

namespace Lanrovel.PlcDesigner.Fast.Plugin.Editors
{
  internal class LemTargetGroupConnectorEditor : IConnectorEditor
  {
    private readonly IEditorPage[] _pages;
    private readonly HideParameterDelegate _paramFilter;

    // ReSharper disable once UnusedParameter.Local
    public LemTargetGroupConnectorEditor(IConnector connector, HideParameterDelegate paramFilter)
    {
      // The list order is the order in which Pages returns the pages and Save visits them.
      var lPages = new List<IEditorPage>
      {
        new LemTargetGroupsCtrl(this),
        new LicenseManagerCtrl(this),
        new LemLogbookCtrl(this)
      };

      _pages = lPages.ToArray();
      _paramFilter = paramFilter;
    }

    public IConnectorEditorFrame ConnectorEditorFrame { get; set; }
    public int ConnectorId { get; set; }

    public HideParameterDelegate GetParameterFilter()
    {
      return _paramFilter;
    }

    public bool HideGenericEditor
    {
      get { return true; }
    }

    public IEditorPage[] Pages
    {
      get
      {
        return _pages;
      }
    }

    public void Reload()
    {
    }

    public void Save(bool bCommit)
    {
      foreach (var page in Pages)
      {
        // Pages that do not implement ILemEitor are skipped by the null-conditional call.
        var controller = page as ILemEitor;
        controller?.Save(bCommit);
      }
    }
  }
}
