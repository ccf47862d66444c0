/*
 * Finds the Applications page of the device editor that is currently in front. Returns null when
 * the active view is not a device editor, when no editor view is in front, or when its active page
 * is some other page.
 */
using _SystemHelper = PELTELOR.ElreVia.Controls.SystemHelper;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal static class ApplicationPageHelper
    {
        internal static ApplicationsPage GetAppPage()
        {
            ApplicationsPage appPage = null;

            // Any exception thrown while walking the frame, the view and the editor is swallowed,
            // so a failure also ends in null.
            try
            {
                if (APEnvironment.Engine.Frame.ActiveView is PELTELOR.ElreVia.DeviceEditor.IEditorFrameBase)
                {
                    PELTELOR.ElreVia.Core.Views.IEditorView view = APEnvironment.Engine.Frame.EditorViewInFront;
                    if (view != null)
                    {
                        PELTELOR.ElreVia.DeviceEditor.IEditorFrameBase editorFrame = view.Editor as DeviceEditor.IEditorFrameBase;
                        if (editorFrame != null)
                        {
                            ApplicationsPage appPage2 = editorFrame.GetActiveEditorPage() as ApplicationsPage;
                            if (appPage2 != null)
                                appPage = appPage2;
                        }
                    }
                }
            }
            catch
            { }
            return appPage;
        }
    }
}
