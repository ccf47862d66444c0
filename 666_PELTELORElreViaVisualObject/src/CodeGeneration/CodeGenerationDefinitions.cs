/*
 * Contracts shared by the code generator, plus the names used for file-transfer code.
 * IAdditionalGeneration returns generated text for a type node and exposes a filter for choosing
 * nodes. Its Generate method receives an ICurrentGenerationInfoProvider, which exposes the current
 * element, the instance name, a DynamicInstancesList_Base and the context. The factory's
 * CreateDynamicInstancesList builds that same list type from a context and a complex element
 * initialization.
 */
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  internal static class FileTransferConstants
  {
    public const string FTActionParams = "FTActionParams";
    public const string FTvarElemNum = "diElemNum";
    public const string FTStruct = "VisuElems.VisuStructFileTransfParams";
    public const string FTMethod = "GetFileTransferParams";
    public const string FTInterface = "IFileTransferAction";
  }

  internal interface IAdditionalGeneration
  {
    string Generate(ICurrentGenerationInfoProvider infoProv, ITypeNode tn);

    ITypeNodeFilter Filter { get; }
  }

  internal interface ICodegenerationObjectFactory
  {
    VisuBlobElemIdInitialization_Base CreateBlobElemIdInit(string varName);

    MultipleUsageInstances_Base CreateMultipleUsageInstances(IUniqueNameProvider namesProv);

    DynamicInstancesList_Base CreateDynamicInstancesList(CodeGenContext cgContext, ComplexElementInitialization_Base complexElementInit);
  }

  internal interface ICurrentGenerationInfoProvider
  {
    IVisualElem CurrentVisualElement { get; }

    string CurrentInstanceName { get; }

    DynamicInstancesList_Base DynamicInstances { get; }

    CodeGenContext CodeGenContext { get; }
  }

  internal interface IInstanceNameHelper
  {
    string GetArrayInstanceName(string stInstanceName);
  }
}
