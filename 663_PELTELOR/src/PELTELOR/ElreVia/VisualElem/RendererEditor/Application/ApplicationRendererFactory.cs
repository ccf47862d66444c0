/*
 * Builds one ApplicationRenderer for the given project and owning object, so the owning
 * application's name is resolved once, at construction. That same renderer is returned for every
 * request, whatever guid is passed.
 */
using System;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
  internal sealed class ApplicationRendererFactory : IPropertyViewRendererFactory
  {
    private ApplicationRenderer _renderer;

    internal ApplicationRendererFactory(int nProjectHandle, Guid owningObjectGuid)
    {
      this._renderer = new ApplicationRenderer(nProjectHandle, owningObjectGuid);
    }

    #region IPropertyViewRendererFactory Members

    public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
    {
      return this._renderer;
    }

    #endregion
  }
}
