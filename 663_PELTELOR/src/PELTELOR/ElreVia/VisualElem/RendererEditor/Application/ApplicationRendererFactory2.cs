/*
 * Holds a single ApplicationRenderer2 with its default icon and returns it for every request,
 * whatever guid is passed.
 */
using System;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
  internal sealed class ApplicationRendererFactory2 : IPropertyViewRendererFactory
  {
    private ApplicationRenderer2 _renderer;

    internal ApplicationRendererFactory2()
    {
      this._renderer = new ApplicationRenderer2();
    }

    #region IPropertyViewRendererFactory Members

    public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
    {
      return this._renderer;
    }

    #endregion
  }
}
