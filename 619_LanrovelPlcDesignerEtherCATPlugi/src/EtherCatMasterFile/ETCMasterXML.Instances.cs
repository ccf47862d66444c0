using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCatMasterFile
{
    // The instance count that ModularMachineSettings reads after code generation.
    abstract partial class ETCMasterXML
    {
        /// <summary>
        /// The number of variables of the given function block type in the active application of
        /// the primary project (the type name compared without case).
        /// </summary>
        static int GetNumberOfInstances(string fbTypeName)
        {
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null || project.ActiveApplication == Guid.Empty)
            {
                return 0;
            }
            IPreCompileContext context = APEnvironment.LanguageModelMgr.GetPrecompileContext(project.ActiveApplication);
            if (context?.AllSignatures == null)
            {
                return 0;
            }
            int count = 0;
            foreach (ISignature signature in context.AllSignatures)
            {
                foreach (IVariable variable in signature.All ?? new IVariable[0])
                {
                    if (string.Equals(variable.Type?.ToString(), fbTypeName, StringComparison.OrdinalIgnoreCase))
                    {
                        count++;
                    }
                }
            }
            return count;
        }
    }
}
