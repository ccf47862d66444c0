/*
 * Replaces a standard command: it runs the original command's batch first, then sends a
 * non-recursive diagnosis acknowledgement for each object named in the arguments.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    [TypeGuid("{24DBB724-4F66-4DC2-B83E-F4DB465BA3AE}")]
    class AckCommand : DefaultCommandAdapter
    {
        public override Guid OriginalCommandGuid
        {
            get;
        } = new Guid("{C9272719-E5F3-46BA-AEFF-C953C48AD586}");

        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            originalCommand.ExecuteBatch(arguments);
            AckDiagService profinetIODiagService = new AckDiagService();
            // With false, each selected entry is acknowledged individually and nothing below it is
            // included.
            profinetIODiagService.ExecuteBatchPN(arguments, false);
        }
    }
}
