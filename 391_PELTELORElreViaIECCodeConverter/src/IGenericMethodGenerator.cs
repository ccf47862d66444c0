/*
 * Builds a generic method from a variable declaration and signature, using initialization,
 * processing and finalization callbacks and a variable filter.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IGenericMethodGenerator
    {
        string GetGenericMethod(IConverterContext converterContext, IVariableDeclaration variableDeclaration, ISignature signature, MethodSignature methodSignature, Initialization initialization, Processing processing, Finalization finalization, IVariableFilter variableFilter);
    }
}
