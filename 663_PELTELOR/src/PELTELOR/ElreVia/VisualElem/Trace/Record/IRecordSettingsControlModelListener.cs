/*
 * Callbacks the record settings model uses to update its view. It enables, shows or flags controls
 * by EditorPosition and sets up input assistance for the trigger variable and the record
 * condition. It shows trigger, task, resolution, post-trigger, comment, autostart and
 * buffer-duration values. ShowTriggerEdges and ShowTasks pass collections of choices, while their
 * singular partners pass one value.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;

using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualElem.Trace.Common.Task;
using PELTELOR.ElreVia.VisualElem.Trace.Record;

using PELTELOR.ElreVia.VisualElem.Trend.Record;

namespace PELTELOR.ElreVia.VisualElem.Trace.Record
{

    interface IRecordSettingsControlModelListener
    {
        void SetEnabled(EditorPosition editorPosition, bool bEnable);
        void SetVisible(EditorPosition editorPosition, bool bVisible);
        void ShowError(EditorPosition editorPosition, string stErrorMsg);

        /// <summary>
        /// Receives the input assistant categories and the IntelliSense callback to offer while the
        /// trigger variable is entered.
        /// </summary>
        void InitializeTriggerVariableSelection(
            IInputAssistantCategory[] inputAssistantCategories, 
            IntelliSenseItemsCallback callback);

        void InitializeRecordConditionSelection(
            IInputAssistantCategory[] inputAssistantCategories,
            IntelliSenseItemsCallback callback);

        void ShowTriggerSignal(Common.ESignal eSignal);
        void ShowTriggerEnabled(bool bEnabled);
        void ShowTriggerVariable(string stVariable);
        void ShowTriggerLevel(string stValue);
        void ShowRecordCondition(string stVariable);

        void ShowSignal(Common.ESignal eSignal);
        
        void ShowAutostartOption(bool bAutostart);

        void ShowComment(string stComment);

        void ShowTriggerEdges(ICollection<TriggerEdge> triggerEdges);
        void ShowTriggerEdge(TriggerEdge eTriggerEdge);

        void ShowResolution(Resolution eResolution);

        void ShowTasks(ICollection<ITaskWrapper> allTasks);
        void ShowTask(ITaskWrapper task);

        void ShowPostTrigger(uint uiValue);

        void ShowBufferDuration(string stDuration);
    }
}
