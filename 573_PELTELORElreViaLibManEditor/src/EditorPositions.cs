// The editor positions (the controls a dialog's logic enables, shows or hides in its view) of the dialogs that
// name them in their own namespace; declared by no part, written from the values their controllers and views use,
// as the library manager control (LibManCtrl), the add-library dialogs and the library browser declare theirs.

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
    public enum EEditorPosition
    {
        Undefined,
        Ok,
        Reset,
        Export,
        Import
    }
}

namespace PELTELOR.ElreVia.LibManEditor.LibraryFinder
{
    public enum EEditorPosition
    {
        Undefined,
        ShowOccurrences
    }
}

namespace PELTELOR.ElreVia.LibManEditor.InputsOutputsView
{
    public enum EEditorPosition
    {
        Undefined,
        Hint
    }
}

namespace PELTELOR.ElreVia.LibManEditor.PlaceholdersDialog
{
    public enum EEditorPosition
    {
        Undefined,
        Update
    }
}
