/*
 * Declares the selected-task query, initialization with a device-trace flag, and task-change
 * notification.
 */
namespace PELTELOR.ElreVia.TraceObject {
  interface ITraceObjectWizardViewListener {
    string SelectedTask { get; }
    void Initialize(bool bDeviceTrace);
    void TaskChanged(string task);
  }
}
