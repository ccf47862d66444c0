/*
 * Saves the project to a file when the save command runs. The target path comes from the FilePath
 * parameter, or else from a save dialog; an empty path ends the command with nothing written. If
 * the path's directory exists, SaveToFile exports the data through ExportMeasureSettings into a
 * stream on that file. The command is marked complete only when that export succeeds.
 */
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Contracts.View.ArgsInfo;
using Lanrovel.Motion.Implementations.Presenter.Commands;
using Lanrovel.Motion.Implementations.Presenter.Helpers;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;

namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    public partial class ToolBarPresenter : PresenterBase, IToolBarPresenter, IPresenter
    {
        #region Commands
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult OnSaveCommandHandler(IView view, Dictionary<ParameterName, object> parameters, CommandContext executionMode)
        {

            // The result keeps its initial execution state unless the save succeeds, so a
            // cancelled dialog, a missing directory or a failed export all return it unchanged.
            var commandresult = new CommandResult();
            var graphAdpater = AppStateManager.GetAdapter<IGraphAdapter>();
            string fileName = string.Empty;

            // Take the file location from the parameters or ask the user for it
            var dialogService = PresenterSession.GetService<IDialogService>();

            if (parameters.ContainsKey(ParameterName.FilePath))
            {
                // A supplied path skips the dialog and is cast directly, so the parameter must
                // hold a string.
                fileName = (string)parameters[ParameterName.FilePath];
            }
            else
            {
                fileName = dialogService.OpenSaveDialog(graphAdpater.OverrideControlSuspendUpdate, view);
            }
            if (!string.IsNullOrEmpty(fileName))
            {
                // GetDirectoryName drops the last path segment, e.g. C:\Data\project gives
                // C:\Data, which is then checked for existence.
                var DICAOE = System.IO.Path.GetDirectoryName(fileName);

                if (Directory.Exists(DICAOE) == false)
                {
                    dialogService.ShowMessage(graphAdpater.OverrideControlSuspendUpdate, view, Resource.ResourceString35, MessageType.Error);
                }
                else
                {
                    // Make sure the project has been saved succcessfully
                    if (SaveToFile(fileName, view, true))
                    {
                        commandresult.ExecutionState = ExecutionState.Complete;
                    }
                }
            }
            return commandresult;
        }

        #endregion Commands



        #region Utility_Functions
        private bool SaveToFile(string fileName, IView view, bool flag)
        {
            // OpenOrCreate does not truncate, so after a successful export the file is cut to the
            // written length; a failed export leaves an existing file as it was.
            var fileStream = new FileStream(fileName, FileMode.OpenOrCreate);
            bool result = ExportMeasureSettings(fileStream, view, flag);
            if (result)
            {
                // Position marks the end of what was exported, e.g. a 900-byte export over a
                // 1200-byte file cuts it to 900 bytes.
                fileStream.SetLength(fileStream.Position);
            }

            // Flush(true) also pushes operating system buffers to disk before closing, whether or
            // not the export succeeded.
            fileStream.Flush(true);
            fileStream.Close();
            return result;
        }
        #endregion
    }
}
