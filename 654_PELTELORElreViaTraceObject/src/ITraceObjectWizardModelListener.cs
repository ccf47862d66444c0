/*
 * Declares the callbacks for showing or hiding editor areas, listing tasks and reporting an error
 * message.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TraceObject {
  public enum EEditorPosition { Undefined = 0, Task = 1 }

  interface ITraceObjectWizardModelListener {
    void SetVisible(EEditorPosition editorPosition, bool bVisible);
    void ShowTasks(ICollection<string> allTasks);
    void ShowErrorMessage(string stErrorMessage);
  }
}
