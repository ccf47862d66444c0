/*
 * Keeps the selected connection and its two assembly editors in step with each other. A selection
 * change in the connection list makes the page reload both assembly editors. A layout change in
 * either editor copies that assembly's size into the matching size field of the selected
 * connection. It then refreshes the list and marks the page changed. Only the four-argument
 * constructor subscribes to these events.
 */
using System;
using PELTELOR.ElreVia.DeviceEditorCIP.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
  public class AssemblyController
  {
    private readonly AssemblyEditorPage _editorPage;

    private readonly ConnectionListControl _connectionListControl;

    private readonly AssemblyControl _inputAssemblyControl;

    private readonly AssemblyControl _outputAssemblyControl;

    /// <summary>
    /// Leaves every control reference null and subscribes to nothing, so none of the handlers below
    /// can fire.
    /// </summary>
    public AssemblyController() { }

    public AssemblyController(AssemblyEditorPage editorPage, ConnectionListControl connectionListControl,
                              AssemblyControl inputAssemblyControl, AssemblyControl outputAssemblyControl) : this()
    {
      _editorPage = editorPage;
      _connectionListControl = connectionListControl;
      _inputAssemblyControl = inputAssemblyControl;
      _outputAssemblyControl = outputAssemblyControl;

      //Register for the Events
      _connectionListControl.SelectionChanged += ConnectionList_SelectionChanged;
      _inputAssemblyControl.AssemblyLayoutChanged += OnAssemblyParamChanged;
      _outputAssemblyControl.AssemblyLayoutChanged += OnAssemblyParamChanged;
    }

    private void ConnectionList_SelectionChanged(object sender, EventArgs e)
    {      
      _editorPage.RefillAssemblyControls();
    }

    /// <summary>
    /// The sender picks the field to update: the input editor copies ProducingAssembly.Size into
    /// ToSize, and the output editor copies ConsumingAssembly.Size into OtSize. For example, a
    /// producing assembly of size 12 gives ToSize 12u.
    /// </summary>
    void UpdateConnectionSize(object sender)
    {
      var con = this._connectionListControl.GetSelectedConnection();
      if (con != null)
      {
        if (sender.Equals(_inputAssemblyControl))
          if (con.ProducingAssembly != null)
            con.ToSize = (uint)con.ProducingAssembly.Size;
        if (sender.Equals(_outputAssemblyControl))
          if (con.ConsumingAssembly != null)
            con.OtSize = (uint)con.ConsumingAssembly.Size;
      }
      // Runs even when no connection is selected, so the list is refreshed and the page is marked
      // changed anyway.
      _connectionListControl.SelectedConnectionChanged();
      _editorPage.SetProjectChange(sender, EventArgs.Empty); //Makes the view dirty
    }

    private void OnAssemblyParamChanged(object sender, EventArgs e)
    {      
      UpdateConnectionSize(sender);
    }
  }
}
