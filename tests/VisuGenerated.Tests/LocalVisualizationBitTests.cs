using System;
using System.Reflection;
using Moq;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.VisuGenerated;
using Xunit;

namespace VisuGenerated.Tests
{
   /// <summary>
   /// A bit of a local visualization variable (671), as the generated code creates it by its type guid: the
   /// reference shows one bit of the integer variable it is initialized with. The IDE's compiler is not rebuilt: the
   /// language model manager in 671's host services parses any type it is asked for (the bit reference names BOOL).
   /// </summary>
   public class LocalVisualizationBitTests
   {
      public LocalVisualizationBitTests()
      {
         var parser = new Mock<IParser2>();
         parser.Setup(p => p.ParseTypeDeclaration()).Returns(Mock.Of<ICompiledType>());
         var languageModel = new Mock<ILanguageModelManager22>();
         languageModel.Setup(l => l.CreateScanner(It.IsAny<string>(), false, false, false, false)).Returns(Mock.Of<IScanner>());
         languageModel.Setup(l => l.CreateParser(It.IsAny<IScanner>())).Returns(parser.Object);
         var provider = Mock.Of<ISharedSingleInstanceProvider<ILanguageModelManager22>>(p => p.Value == languageModel.Object);

         Type environment = typeof(ILocalVisualizationVarRef2).Assembly.GetType("PELTELOR.ElreVia.VisuGenerated.APEnvironment");
         object bag = environment.GetField("s_bag", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
         bag = bag.GetType().GetProperty("Value").GetValue(bag);
         bag.GetType().GetProperty("LanguageModelMgrProvider").GetSetMethod(true).Invoke(bag, new object[] { provider });
      }

      /// <summary>A write to the whole word shows in its bit reference.</summary>
      [Fact]
      public void BitFollowsAWriteToItsWord()
      {
         var word = (ILocalVisualizationVariable)ComponentManager.Singleton.CreateInstance(new Guid("{D6BC57C4-08CE-4564-A14B-9E23C2C325C8}"));
         word.Initialize("PLC_PRG.wFlags", TypeClass.Word);
         var bit = (ILocalVisualizationVarRef2)ComponentManager.Singleton.CreateInstance(new Guid("{2219ACC5-D4BE-43C5-92CF-A41D14811A74}"));
         bit.Initialize(word, null);
         Assert.Equal(false, ((IOnlineVarRef)bit).Value);

         ((IVisuOnlineVariable)word).WriteValue((ushort)5, null);

         Assert.Equal(true, ((IOnlineVarRef)bit).Value);
      }
   }
}
