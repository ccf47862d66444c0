/*
 * Declares the contracts for views and their hosting. IView exposes a control, panes, caption,
 * description, icons, standard-command handling and docking positions, and IView2 and IView3 each
 * extend the one before with a collapse default and an active pane index. IViewFactory creates
 * views, while IViewFactoryManager maps GUIDs to view and editor view factories and picks a
 * default editor factory per object type. Further interfaces cover movable splitters, saved view
 * info with its dock situation, next-session startup requests and a hook before close.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;

#endregion

namespace PELTELOR.ElreVia.Core.Views
{
    [ReleasedInterface]
    public interface IView
    {
        Control Control { get; }

        Control[] Panes { get; }

        string Caption { get; }

        string Description { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        /// <summary>
        /// Both command members take the same command GUID, so a caller can query with this one
        /// before calling ExecuteStandardCommand.
        /// </summary>
        bool CanExecuteStandardCommand(Guid commandGuid);

        void ExecuteStandardCommand(Guid commandGuid);

        DockingPosition DefaultDockingPosition { get; }

        DockingPosition PossibleDockingPositions { get; }
    }

    [ReleasedInterface]
    public interface IView2 : IView
    {
        bool CollapseByDefault { get; }
    }

    [ReleasedInterface]
    public interface IView3 : IView2
    {
        int ActivePaneIndex { get; set; }
    }

    [ReleasedInterface]
    public interface IViewFactory
    {
        string Name { get; }

        string Description { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        IView Create();
    }

    [ReleasedInterface]
    public interface IViewFactoryManager
    {
        Guid[] ViewFactories { get; }

        IViewFactory GetViewFactory(Guid factoryGuid);

        Guid[] EditorViewFactories { get; }

        IEditorViewFactory GetEditorViewFactory(Guid factoryGuid);

        /// <summary>
        /// Editor factories are keyed by an object type together with an array of embedded object
        /// types, and the get, default and set members all take that same pair.
        /// </summary>
        Guid[] GetEditorViewFactories(Type objectType, Type[] embeddedObjectTypes);

        Guid GetDefaultEditorViewFactory(Type objectType, Type[] embeddedObjectTypes);

        void SetDefaultEditorViewFactory(Type objectType, Type[] embeddedObjectTypes, Guid factoryGuid);
    }

    [ReleasedInterface]
    public interface IViewHasMovableSplitter
    {
        MovableSplitterPosition MovableSplitterPosition { get; set; }
    }

    [ReleasedInterface]
    public interface IViewHasMovableSplitter2 : IViewHasMovableSplitter
    {
        /// <summary>
        /// Extends the splitter state with a ratio as a double, held alongside
        /// MovableSplitterPosition.
        /// </summary>
        double RestoredSplitterRatio { get; set; }
    }

    [ReleasedInterface]
    public interface IViewInfo
    {
        Guid FactoryGuid { get; }

        string InstanceData { get; }
    }

    [ReleasedInterface]
    public interface IViewInfo2 : IViewInfo
    {
        DockSituation DockSituation { get; }
    }

    [ReleasedInterface]
    public interface IViewStartupConfiguration
    {
        /// <summary>
        /// Open, revert and query each take the same pair of factory GUID and originator string.
        /// </summary>
        void OpenViewInNextSession(Guid viewFactoryGuid, string stOriginator);

        void RevertOpenViewInNextSession(Guid viewFactoryGuid, string stOriginator);

        bool WillOpenViewInNextSession(Guid viewFactoryGuid, string stOriginator);
    }

    [ReleasedInterface]
    public interface IViewSupportsBeforeClose
    {
        void BeforeClose();
    }
}
