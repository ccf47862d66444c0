/*
 * Replaces a standard command: it runs the original command's batch first, then sends diagnosis
 * acknowledgements that also cover everything below each selected object.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    [TypeGuid("{CC43240D-0091-4C3B-A2B5-B4BD25A8A6A9}")]
    class AckCommandRecursive : DefaultCommandAdapter
    {
        public override Guid OriginalCommandGuid
        {
            get;
        } = new Guid("{DA0D023D-78EE-440A-8AFD-E5461B6DBB57}");

        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            originalCommand.ExecuteBatch(arguments);
            AckDiagService profinetIODiagService = new AckDiagService();
            // With true, selections whose parent is also selected are folded into that parent,
            // which is then acknowledged as a whole.
            profinetIODiagService.ExecuteBatchPN(arguments, true);
        }

    }
}
