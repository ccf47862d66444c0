using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.POUObject;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Model;

internal abstract class SignatureHelper
{
    /// <summary>
    /// Searches signatures and returns variable items which type are found in the project
    /// </summary>
    public static List<LanrovelParamTemplateExt> GetTypeInfo(
        DevDescCustomItemsPlc devDescCustomItemsPlc,
        IPreCompileContext? preCompileContext,
        Guid guidGvlPou,
        string gvlPouName,
        string variableName)
    {
        List<LanrovelParamTemplateExt> lanrovelParams = [];
        // Signature variable names are compared against this upper-cased copy, so the caller's
        // casing never decides whether a variable matches.
        variableName = variableName.ToUpper();
        // Without a precompile context there is nothing to search, so an empty list comes back
        // rather than null.
        if (preCompileContext == null)
        {
            return lanrovelParams;
        }

        // Every precompile context is gathered once here and passed to each template lookup inside
        // the loop.
        IPreCompileContext[] compileContexts = Helper.GetAllPreCompileContexts();

        var languageModelUtilities = APEnvironment.LanguageModelUtilities;
        var evaluationContext = languageModelUtilities.PreCompileUtils.CreateContext(preCompileContext.ApplicationGuid, guidGvlPou);

        Guid signatureAppObjectGuid = languageModelUtilities.PreCompileUtils.GetDeclaringSignature(evaluationContext, gvlPouName);
        // The signature may be missing, for example when the declaring object is not compiled yet;
        // the result is then empty.
        ISignature? signature = preCompileContext.GetSignature(signatureAppObjectGuid);
        if (signature == null)
        {
            return lanrovelParams;
        }

        foreach (IVariable variableDatatype in signature.All)
        {
            // Search in POU and DUT variable names, where variable type are found in our project
            if (variableDatatype.Name == variableName)
            {
                int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                string typeHelp = variableDatatype.OriginalType.ToString();
                IMetaObject? refObject = Helper.FindObject(handle, preCompileContext.ApplicationGuid, typeof(IPOUObject), typeHelp);
                // A POU type is looked up first, and only when none matches is a DUT with the same
                // type name tried.
                refObject ??= Helper.FindObject(handle, preCompileContext.ApplicationGuid, typeof(IDUTObject), typeHelp);

                if (refObject != null) // We found a POU or DUT in our current primary project
                {
                    // Is this object our type to check Types found
                    LanrovelParamTemplateExt.GetLanrovelParamTemplates(devDescCustomItemsPlc, languageModelUtilities, preCompileContext, compileContexts, lanrovelParams, preCompileContext.ApplicationGuid, refObject.ObjectGuid, refObject.Name, true);
                }
            }
        }

        return lanrovelParams;
    }
}
