using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using System.Windows.Forms;
using System.Linq;

namespace PELTELOR.ElreVia.LibManEditor.Placeholder.UnboundPlaceholder
{
    [TypeGuid("aaaaaaaa-1a25-40a3-9d09-3d2e08194661")]
    public class UnresolvedUnboundPlaceholderUpdater : IUnresolvedUnboundPlaceholderUpdater
    {
        static IStandardCommand s_placeholdersCommand;

        /// <inheritdoc />
        public MessageDetailsHandler DetailsHandler
        {
            get { return OpenPlaceholderDialogDelegate; }
        }

        private static IStandardCommand OpenDialogCommand
        {
            get
            {
                // Cached once found. A null result is not cached, so the search repeats on the
                // next call.
                return s_placeholdersCommand ?? (s_placeholdersCommand = APEnvironment.Engine.CommandManager.Commands.OfType<PlaceholdersCommand>().FirstOrDefault());
            }
        }

        /// <summary>
        /// Shows a two-item context menu at the mouse position. Data that is not a placeholder
        /// description, or the lack of an active view, shows nothing.
        /// </summary>
        private void OpenPlaceholderDialogDelegate(IMessage msg, object data)
        {
            var uups = data as IUnresolvedUnboundPlaceholderDescription;

            if (uups == null)
                return;

            ContextMenu contextMenu = new ContextMenu();
            MenuItem updatePlaceholder = new MenuItem(string.Format(Strings.UpdatePlaceholder_Name, uups.Placeholdername));
            updatePlaceholder.Click += (s, e) =>
            {
                this.UpdatePlaceholderToNewestVersion(uups);
            };
            contextMenu.MenuItems.Add(updatePlaceholder);

            MenuItem openPlaceholdersDialog = new MenuItem(Strings.OpenPlaceholderDialog_Name);
            openPlaceholdersDialog.Click += (s, e) =>
            {
                this.OpenPlaceholdersDialog(uups);
            };
            contextMenu.MenuItems.Add(openPlaceholdersDialog);

            var activeView = APEnvironment.Engine.Frame.ActiveView as Control;
            if (activeView != null)
                contextMenu.Show(activeView, activeView.PointToClient(Cursor.Position));
        }

        /// <summary>
        /// sets the cursor to a temporary one then returning the control where the old cursor should be
        /// reverted. Passing that Control to SetCursor will revert the cursor back to the previous one
        /// It is just a small convenience method to help with the temporary changing of the cursor while doing
        /// lengthy operations
        /// You should cache the control and set the cursor back to the default cursor when your task is done
        /// to prevent conflicts with the underlying application. When it is safe to revert back is important
        /// </summary>
        private static Control SetCursor(Cursor cursor)
        {
            var control = APEnvironment.Engine.Frame.ActiveView as Control;
            if (control != null)
            {
                control.Cursor = cursor;
                return control;
            }

            return null;
        }

        /// <summary>
        /// returns a cached contorl back to the default cursor if not null
        /// </summary>
        private static void SetCursor(Control control, Cursor cursor)
        {
            if (control != null)
                control.Cursor = cursor;
        }

        private void UpdatePlaceholderToNewestVersion(IUnresolvedUnboundPlaceholderDescription uups)
        {
            IMetaObject metaObject = null;
            var saveObject = false;
            Control cachedControl = null;

            try
            {
                cachedControl = SetCursor(Cursors.WaitCursor);
                // Only the first candidate returned is used.
                var itemLocation = APEnvironment.UnboundPlaceholderService.FindNewestCandidatesForPlaceholderUsingNameOnly(uups.Placeholdername).FirstOrDefault();
                // With no candidate, the wait cursor is reset before the modal prompt, and the
                // user may open the dialog instead.
                if (string.IsNullOrEmpty(itemLocation))
                {
                    SetCursor(cachedControl, Cursors.Default);

                    var prompt = string.Format(Strings.OpenPlaceholderDialogPrompt, uups.Placeholdername);
                    if (PromptResult.Yes == APEnvironment.MessageService.Prompt(prompt, PromptChoice.YesNo, PromptResult.No, "OpenPlaceholderDialogPrompt"))
                        OpenPlaceholdersDialog(uups);

                    return;
                }

                // Every object fetched for modification is handed back in the finally block. It is
                // saved only when saveObject was set, so the early return for a non-ILibManObject5
                // object releases it unsaved.
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(uups.ProjectHandle, uups.ObjectGuid);
                var lmo5 = metaObject.Object as ILibManObject5;
                if (lmo5 == null)
                    return;

                lmo5.PlaceholderRedirection?.SetRedirectedPlaceholderResolution(uups.Placeholdername, itemLocation);

                saveObject = true;
            }
            finally
            {
                if (metaObject != null)
                {
                    APEnvironment.ObjectMgr.SetObject(metaObject, saveObject, null);
                }

                // Runs on every path, including the early returns, so the wait cursor never stays.
                SetCursor(cachedControl, Cursors.Default);
            }
        }

        private void OpenPlaceholdersDialog(IUnresolvedUnboundPlaceholderDescription uups)
        {
            // The object's editor view is opened before the placeholders command runs.
            var metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(uups.ProjectHandle, uups.ObjectGuid);
            var type = metaObjStub.ObjectType;
            var embeddedTypes = metaObjStub.EmbeddedObjectTypes;
            var viewFactory = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(type, embeddedTypes);
            APEnvironment.Engine.Frame.OpenEditorView(metaObjStub, viewFactory, null);

            // Does nothing when no PlaceholdersCommand is registered.
            OpenDialogCommand?.ExecuteBatch();
        }
    }
}
