/*
 * Handles the toolbar's load command. A file path comes from the command parameters or, failing
 * that, from a load dialog, and the graph document is imported from that file.
 * OnLoadCommandHandler gets the graph adapter and dialog service, then passes an existing path to
 * LoadFromFile. LoadFromFile opens a read-only stream and hands it to ImportGraphDocument.
 */
namespace Lanrovel.Motion.Implementations.Presenter.Presenters {
    using Lanrovel.Motion.Common;
    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.Math;
    using Lanrovel.Motion.Contracts.Model;
    using Lanrovel.Motion.Contracts.Presenter;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;
    using Lanrovel.Motion.Contracts.Presenter.Presenters;
    using Lanrovel.Motion.Contracts.View;
#pragma warning disable
    using NLog;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;

    public partial class ToolBarPresenter : PresenterBase, IToolBarPresenter, IPresenter {
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        bool OnSaveCanExecuteHandler(CommandContext2 command) { return true; }

        [SuppressMessage("Microsoft.Performance", "CA1809:AvoidExcessiveLocals")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        ICommandResult OnLoadCommandHandler(IView view, Dictionary<ParameterName, object> parameters, CommandContext executionMode) {
                _logger.Trace(StringTable.GetString(15384));
            // The result keeps its default state unless the import succeeds, so an empty path, a
            // missing file or a failed import all return it unchanged.
            var commandResult = new CommandResult();

            _logger.Trace($"{StringTable.GetString(15423)}{commandResult}");
            var graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
            if (graphAdapter == null) {
                _logger.Trace(StringTable.GetString(15400));
            }
            var dialogService = PresenterSession.GetService<IDialogService>();
            if (dialogService == null) {
                _logger.Trace(StringTable.GetString(15563));
            }
            string filePath = string.Empty;
            // A FilePath parameter skips the dialog; its value is cast to string, so a non-string
            // value throws InvalidCastException.
            if (parameters.ContainsKey(ParameterName.FilePath)) {
                filePath = (string)parameters[ParameterName.FilePath];
            }
            else {
                filePath = dialogService.OpenLoadDialog(graphAdapter.OverrideControlSuspendUpdate, view);
            }

            // An empty path, such as one from a cancelled dialog, returns the default result.
            if (!string.IsNullOrEmpty(filePath)) {
                if (!File.Exists(filePath)) {
                    // A missing file shows an error and returns before any stream is opened.
                    dialogService.ShowMessage(graphAdapter.OverrideControlSuspendUpdate,
                                              view,
                                              Resource.ResourceString35,
                                              MessageType.Error);
                    return commandResult;
                } else if (LoadFromFile(filePath, view, true, true)) commandResult.ExecutionState = ExecutionState.Successful;
            }
            return commandResult;
        }

        private bool LoadFromFile(string fileName, IView view, bool firstOption, bool secondOption) {
            var f = false;
            // The using block disposes the stream after the import, even if it throws.
            using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read)) {
                f = ImportGraphDocument(fileStream, view, firstOption, secondOption);
            }
            return f;
        }
    }
}
