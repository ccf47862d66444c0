using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Role a visualization plays when instantiated; values are stored.
    /// </summary>
    public enum VisualUsageType : uint
    {
        [ReleasedEnumMember]
        Visualization = 0,
        [ReleasedEnumMember]
        Dialog = 1,
        [ReleasedEnumMember]
        NumKeypad = 2,
        [ReleasedEnumMember]
        Login = 3,
        // The names the element model (663) and the visual object's documentation of other versions read.
        [ReleasedEnumMember]
        Keypad = NumKeypad,
        [ReleasedEnumMember]
        KeypadNumpad = NumKeypad,
        // A visualization that is not offered for selection, one of a library, and the selection of all of them.
        [ReleasedEnumMember]
        Hidden = 4,
        [ReleasedEnumMember]
        Library = 5,
        [ReleasedEnumMember]
        Both = 6,
        // The generated visualization's (671) names: a dialog, and a flyout
        DIALOG = Dialog, FLYOUT = 7,
        // The visual object's name (of another version) for a visualization shown in a frame.
        [ReleasedEnumMember]
        Frame = Visualization,
        // The visual editor's (661) names: a keyboard dialog and a container block (dialogs of their own kinds), and
        // no usage type (an object without a visual property).
        KeyboardDialog = 8,
        ContainerBlock = 9,
        None = 10,
        // Names of other versions the visual object reads: a plain visualization (the usage of an object without
        // visual property), a dialog, and the login visualization.
        FRAME = Visualization, WholeVisu = Visualization, Managed = Visualization, Image = Visualization,
        NoUsage = Visualization, Normal = Visualization,
        VisuDialogType = Dialog, SelfContainedDialog = Dialog, DialogBackground = Dialog,
        VisualUsageLoginVisu = Login, VisualizationIsLogin = Login, LoginView = Login,
        // Usages the visual object names and no value above means: a compiled prototype (its code generator builds
        // it as a visualization), a schedule page (shown only with the embedded runtime) and a stand-alone visualization
        // (the library dialogs). No file gives their numbers: the next free values.
        CompiledPrototype = 11,
        SchedulePage = 12,
        StandAlone = 13
    }
}
