using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NavigatorControl;

namespace ELREVIA.DefaultNavigators
{
    /// <summary>
    /// The shared handlers every default navigator is wired to, so that other plug-ins' navigators
    /// filter, render and react to events in the same way.
    /// </summary>
    [ReleasedInterface]
    public interface ICommonDefaultNavigatorBehavior
    {
        NavigatorControlFilterCallback DefaultFilterCallback { get; }
        NavigatorRenderingCallback DefaultRenderingCallback { get; }
        EventHandler DefaultPerformActionHandler { get; }
        EventHandler DefaultSelectionChangedHandler { get; }
        EventHandler DefaultFocusEnterHandler { get; }
        EventHandler DefaultPopupContextMenuHandler { get; }
    }

    /// <summary>
    /// Asked before and told after a folder is created interactively in a navigator.
    /// </summary>
    [ReleasedInterface]
    public interface IInteractiveFolderObjectCreationInterceptor
    {
        /// <summary>Returning false cancels the creation.</summary>
        bool BeforeCreateFolderObject(INavigatorControl control, Guid? selectedObjectGuid, string name);
        void AfterCreateFolderObject(INavigatorControl control, IFolderObject folderObject, Guid folderObjectGuid);
    }
}
