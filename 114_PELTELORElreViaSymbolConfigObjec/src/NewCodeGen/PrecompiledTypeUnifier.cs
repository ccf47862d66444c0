using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// Serves size and array information for output parameters referencing a precompiled type (Precompiled as in client code generator).
    /// </summary>
    internal sealed class PrecompiledTypeUnifier : TypeUnifier<IType>
    {
        readonly IPreCompileContext13 _pcc;

        public PrecompiledTypeUnifier(IPreCompileContext13 pcc)
        {
            _pcc = pcc;
        }

        /// <summary>
        /// The size comes from the precompile context of the client signature, not from the type
        /// alone, so the same type can report different sizes under different context signatures.
        /// </summary>
        internal override int GetSize(IType type, ISignature contextSignature)
        {
            //precompiled type => we have to get the size of the target signature using the context of the client device
            return _pcc.CalculateTypeSize(contextSignature, type);
        }

        internal override string GetArrayType(IType type, ISignature contextSignature)
        {
            // A fresh precompile scope is built for the object of the context signature on every
            // call; the cast assumes the returned context implements IPreCompileContext and the
            // type is an IArrayType.
            IPrecompileScope psc = ((IPreCompileContext)APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(contextSignature)).CreatePrecompileScope(contextSignature.ObjectGuid);
            return SymbolConfigObject.GetArrayTypePrecompile((IArrayType)type, psc);
        }
    }
}
