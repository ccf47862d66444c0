/*
 * Supplies a dockable replace tool window and the factory that builds it. ReplaceView wraps one
 * ReplaceControl, hands it to the host through Control and Panes, and routes standard commands
 * through Common. Both types fetch their caption, description and icon from the engine's resource
 * manager on every access. UpdateSettings presets a search: it can take the search text from the
 * front editor's selection, passes text and mode to the control, and can resize the floating
 * window to fit the control's contents.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.FindReplace
{

    #region ReplaceView
    [TypeGuid("{69D976B2-3E5F-4f0f-983B-E5ECEB488644}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_find.htm")]
    [AssociatedOnlineHelpTopic("core.FindReplace.FindReplace.chm::/findreplace.htm")]
    public class ReplaceView : IView, IDoNotSaveEditorWhenFocused
    {
        #region Fields
        /// <summary>
        /// Created together with the view and initialized in the constructor; every pane, command
        /// and FindWhat call goes through this one control.
        /// </summary>
        private readonly ReplaceControl _control = new ReplaceControl();
        #endregion // Fields

        #region Construction
        public ReplaceView()
        { _control.Initialize(this); }
        #endregion // Construction

        #region Overrides from Object

        /// <summary>
        /// Any ReplaceView compares equal to any other ReplaceView, and the hash comes from the
        /// runtime type, so two plain ReplaceView instances share one hash.
        /// </summary>
        public override bool Equals(object obj)
        { return (obj is ReplaceView); }

        public override int GetHashCode()
        { return GetType().GetHashCode(); }

        #endregion
        #region IView Members

        public bool CanExecuteStandardCommand(Guid commandGuid)
        { return Common.CanExecuteStandardCommand(commandGuid); }

        /// <summary>
        /// A new one-element array is built on each read, so a caller that changes the returned
        /// array doesn't change the view.
        /// </summary>
        public Control[] Panes
        { get { return new Control[] { _control }; } }

        public Control Control
        { get { return _control; } }

        public Icon LargeIcon
        { get { return this.SmallIcon; } }

        /// <summary>
        /// Looked up on every read rather than cached; Description returns this same string.
        /// </summary>
        public string Caption
        {
            get
            {
                IEngine engine = (IEngine)APEnvironment.Engine;
                return engine.ResourceManager.GetString(typeof(Strings), "ReplaceView_Caption");
            }
        }

        public string Description
        { get { return this.Caption; } }

        public DockingPosition DefaultDockingPosition
        { get { return DockingPosition.Bottom; } }

        public void ExecuteStandardCommand(Guid commandGuid)
        { Common.ExecuteStandardCommand(commandGuid, _control); }

        public Icon SmallIcon
        {
            get
            {
                IEngine engine = (IEngine)APEnvironment.Engine;
                return engine.ResourceManager.GetIcon(
                    this.GetType(),
                    "PELTELOR.ElreVia.FindReplace.Resources.ReplaceSmall.ico");
            }
        }

        public DockingPosition PossibleDockingPositions
        {
            get
            {
                return DockingPosition.Bottom |
                    DockingPosition.Left |
                    DockingPosition.Right |
                    DockingPosition.Top |
                    DockingPosition.Floating;
            }
        }
        #endregion // IView
        #region Interface

        /// <summary>
        /// A null findWhat means no text was given. The text is then read from the content under
        /// the selection of the front editor, but only if an editor is in front and it has an
        /// object to read. An empty floatingRectangle leaves the window geometry untouched.
        /// </summary>
        public void UpdateSettings(string findWhat, bool entireProjectMode, Rectangle floatingRectangle)
        {
            if (findWhat == null)
            {
                IEngine engine = (IEngine)APEnvironment.Engine;
                IEditorView targetEditor = engine.Frame.EditorViewInFront;
                if (targetEditor != null)
                {
                    long nPosition;
                    int nLength;
                    targetEditor.GetSelection(out nPosition, out nLength);
                    IMetaObject targetEditorObject = targetEditor.Editor.GetObjectToRead();
                    if (targetEditorObject != null)
                    {
                        // Position and length are passed by reference, so the object may adjust
                        // the range it reads; the editor's selection itself isn't changed here.
                        findWhat = targetEditorObject.Object.GetContentString(ref nPosition, ref nLength, true);
                    }
                }
            }

            _control.UpdateSettings(findWhat, entireProjectMode);

            if (!floatingRectangle.IsEmpty)
            {
                // The height becomes the lowest control bottom plus the highest control top, which
                // is the content plus a bottom margin equal to the top gap. For example, controls
                // spanning top 8 to bottom 120 give a height of 128. Rectangle is a value type, so
                // this only changes the local copy that is passed on below.
                int nTop = Int32.MaxValue;
                int nBottom = Int32.MinValue;
                foreach (Control control in _control.Controls)
                {
                    nTop = Math.Min(nTop, control.Top);
                    nBottom = Math.Max(nBottom, control.Bottom);
                }
                floatingRectangle.Height = (nBottom + nTop);

                // Only frames implementing IFrame11 accept a floating rectangle; with any other
                // frame the computed size is dropped.
                IFrame11 frame2 = APEnvironment.Engine.Frame as IFrame11;
                if (frame2 != null)
                {
                    frame2.SetFloatingRectangle(this, floatingRectangle, true);
                }
            }
        }

        public string FindWhat
        { get { return _control.FindWhat; } }

        #endregion // Interface
    }
    #endregion // ReplaceView

    #region ReplaceViewFactory
    [TypeGuid("{5B809D3B-AE40-4878-873F-24429800862D}")]
    public class ReplaceViewFactory : IViewFactory
    {
        #region IViewFactory Members

        public Icon LargeIcon
        { get { return this.SmallIcon; } }

        public string Description
        {
            get
            {
                IEngine engine = (IEngine)APEnvironment.Engine;
                return engine.ResourceManager.GetString(typeof(Strings), "ReplaceView_Description");
            }
        }

        public IView Create()
        { return new ReplaceView(); }

        public string Name
        {
            get
            {
                IEngine engine = (IEngine)APEnvironment.Engine;
                return engine.ResourceManager.GetString(typeof(Strings), "ReplaceView_Caption");
            }
        }

        public Icon SmallIcon
        {
            get
            {
                IEngine engine = (IEngine)APEnvironment.Engine;
                return engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.FindReplace.Resources.ReplaceSmall.ico");
            }
        }
        #endregion

        /// <summary>
        /// Read by reflection from the attribute on ReplaceViewFactory itself; the [0] index relies
        /// on that attribute, which is declared on the class, being present.
        /// </summary>
        public static Guid TypeGuid
        { get { return ((TypeGuidAttribute)typeof(ReplaceViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; } }
    }
    #endregion // ReplaceViewFactory
}
