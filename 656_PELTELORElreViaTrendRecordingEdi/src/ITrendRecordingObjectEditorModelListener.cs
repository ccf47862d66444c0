/*
 * Declares the callbacks of a trend recording editor: the model is initialized with project,
 * application GUID and packet. The view reports caption and description, runs standard commands,
 * compares edited objects, receives a trace configuration editor and is notified through
 * BeforeClose.
 */
using System;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.TrendRecordingEditors {
    internal interface ITrendRecordingObjectEditorModelListener {
        void Initialize(int iProjectHandle, Guid gdApplication, ITraceMgrPacket traceMgrPacket);
    }

    internal interface ITrendRecordingObjectEditorViewListener {
        String Description { get; }
        String Caption { get; }

        bool CanExecuteStandardCommand(Guid commandGuid);

        void ExecuteStandardCommand(Guid commandGuid);

        bool IsEditingSameObject(ITrendRecordingObjectEditorViewListener other);

        void SetTraceConfigEditor(ITraceConfigEditor traceConfigEditor);

        void BeforeClose();
    }
}
