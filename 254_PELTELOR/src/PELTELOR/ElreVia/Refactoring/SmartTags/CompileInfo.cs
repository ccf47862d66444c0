/*
 * Holds a signature, its compiled POU and the guid of the precompile context they belong to. All
 * three are set once in the constructor and are read-only afterwards.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.Refactoring.SmartTags
{
    public class CompileInfo
    {
        public CompileInfo(_ISignature sign, _ICompiledPOU cpou, Guid precomGuid)
        {
            Signature = sign;
            CompiledPOU = cpou;
            PrecompileContextGuid = precomGuid;
        }

        public _ISignature Signature { get; }
        public _ICompiledPOU CompiledPOU { get; }

        public Guid PrecompileContextGuid { get; }
    }
}
