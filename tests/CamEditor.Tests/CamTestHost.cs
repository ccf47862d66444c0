using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace CamEditor.Tests
{
   /// <summary>
   /// The shared language model double with the IEC converter the cam reference's declaration asks for
   /// (registered after the shared one, so the host hands out this one).
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
   public class CamLanguageModel : SymbolConfig.Tests.TestLanguageModelManager, ILanguageModelManager30
   {
      IConverterToIEC ILanguageModelManager30.GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => Moq.Mock.Of<IConverterToIEC>();
   }
}
