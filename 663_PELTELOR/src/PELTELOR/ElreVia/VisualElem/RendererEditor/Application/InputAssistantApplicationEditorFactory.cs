/*
 * Creates one InputAssistantApplicationTreeTableViewEditor for the given project and owning object
 * and returns that same editor for every request, ignoring the guid. The editor keeps no per-edit
 * fields, because each edit's state lives on the controls it builds.
 */
using System;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
  internal sealed class InputAssistantApplicationEditorFactory : IPropertyViewEditorFactory
  {
    private InputAssistantApplicationTreeTableViewEditor _editor;

    public InputAssistantApplicationEditorFactory(int nProjectHandle, System.Guid owningObjectGuid)
    {
      this._editor = new InputAssistantApplicationTreeTableViewEditor(nProjectHandle, owningObjectGuid);
    }

    #region IPropertyViewEditorFactory Members

    public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
    {
      return this._editor;
    }

    #endregion
  }
}
