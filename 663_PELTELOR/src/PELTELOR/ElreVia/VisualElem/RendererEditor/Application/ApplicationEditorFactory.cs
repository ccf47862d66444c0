/*
 * Wraps one ApplicationEditor, built from the constructor's icon, project handle, data source
 * name, post processor and filter, and hands out that same instance for every request. The editor
 * keeps the looked-up data source in a field between BeginEdit and AcceptEdit, so all cells served
 * by this factory share that state.
 */
using System;

using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing;


namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
  internal sealed class ApplicationEditorFactory : IPropertyViewEditorFactory
  {
    // ----- fields --------------------------------------------------------

    private ApplicationEditor  _editor;


    // ----- constructors -------------------------------------------------

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="stDataSource">Name of the data source</param>
    /// <param name="acceptEditPostProcessor">Post processor when a value has been accepted.</param>
    internal ApplicationEditorFactory(System.Drawing.Icon icon, int iProjectHandle, 
      string stDataSource, IAcceptEditPostProcessor acceptEditPostProcessor, IApplicationFilter applicationFilter)
    { 
      this._editor = new ApplicationEditor(icon, iProjectHandle, 
                                           stDataSource, acceptEditPostProcessor, applicationFilter);
    }


    // ----- IPropertyViewEditorFactory interface --------------------------

    public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
    {
      // The guid argument is ignored.
      return this._editor;
    }
  }
}
