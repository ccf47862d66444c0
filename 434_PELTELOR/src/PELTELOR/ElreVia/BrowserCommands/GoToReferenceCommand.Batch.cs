using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.BrowserCommands
{
    // The batch half of the command, which no part holds: it takes the three arguments
    // CreateBatchArguments gives and opens the editor at the variable the pointer refers to.
    public partial class GoToReferenceCommand
    {
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            if (arguments.Length < 3)
                throw new BatchTooFewArgumentsException(BATCH_COMMAND, arguments.Length, 3);
            if (arguments.Length > 3)
                throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 3);

            int nSignatureId, nVariableId;
            if (!int.TryParse(arguments[0], out nSignatureId))
                throw new BatchWrongArgumentTypeException(BATCH_COMMAND, 0, "Int32");
            if (!int.TryParse(arguments[1], out nVariableId))
                throw new BatchWrongArgumentTypeException(BATCH_COMMAND, 1, "Int32");
            // "-1" is what CreateBatchArguments hands back when no variable was found.
            if (nSignatureId < 0 || nVariableId < 0 || !PreconditionsAreMet())
                return;

            ICompileContext iec = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(Helper.ActiveApplication);
            ISignature7 signature = iec?.GetSignatureById(nSignatureId) as ISignature7;
            if (signature == null)
                return;

            IExpression expOffsetPath = string.IsNullOrEmpty(arguments[2]) ? null
                : (APEnvironment.LanguageModelMgr.CreateParser(
                    APEnvironment.LanguageModelMgr.CreateScanner(arguments[2], false, false, false, false)) as IParser2)?.ParseExpression();
            Helper.OpenEditor(Helper.PrimaryProject.Handle, signature, signature[nVariableId], expOffsetPath);
        }
    }
}
